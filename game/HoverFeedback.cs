using UnityEngine;

/// <summary>
/// A touch on it while canHover becomes hoverTouch; while that touch lasts the object pulses.
/// </summary>
public class HoverFeedback : MonoBehaviour, ITouchable
{
    public bool canHover = true;
    public TutoTouch hoverTouch;
    public LerpScale lerpScale;

    public void OnTouch(TutoTouch _touch)
    {
        if (canHover)
        {
            hoverTouch = _touch;
        }
    }

    void Update()
    {
        if (hoverTouch == null)
        {
            return;
        }
        if (hoverTouch.touch.phase == TouchPhase.Ended || hoverTouch.touch.phase == TouchPhase.Canceled)
        {
            hoverTouch = null;
        }
        else if (lerpScale.lerpState == LerpState.Neutral)
        {
            lerpScale.StartLerp();
        }
    }
}
