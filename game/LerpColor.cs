/*
 * Pulses an Image and/or SpriteRenderer colour from startColor to endColor and back, lerpCount
 * times, then restores startColor. Update runs a small state machine: Delay counts down and then
 * switches to Lerp, and Lerp advances a timer until the count is reached and EndLerp resets
 * everything. StartLerp, StartLerp(delay) and EndLerp are the entry points other components use,
 * and AnimatedImage calls the delayed one.
 */
using UnityEngine;
using UnityEngine.UI;

public class LerpColor : MonoBehaviour
{
    public Color startColor = Color.white;
    public Color endColor = Color.red;

    public int lerpCount = 1;
    public float lerpSpeed = 5f;
    /// <summary>
    /// Slightly below zero, so a restarted cycle begins at the start colour instead of one frame
    /// past it.
    /// </summary>
    float defaultTimer = -0.01f;
    float lerpDuration = 1f;
    float lerpTimer;
    int lerpCounter;
    int lerpMultiplier = 1;
    const int pingPong = 2; // no. of loops * 2 (because of ping-pong)

    Color lerpedColor = Color.white;

    [Header("Assign Image Or SpriteRenderer, depending on object type.")]
    public Image image;
    public SpriteRenderer sprite;

    public LerpState lerpState;

    float delayTime;
    float delayTimer;

    void Start()
    {
        if (lerpState == LerpState.Lerp)
            StartLerp();
    }

    /// <summary>
    /// Only the state, speed and count are set here; lerpTimer and lerpCounter are left as they
    /// are, so a run already under way keeps its progress.
    /// </summary>
    public void StartCustomLerp(LerpState _lerpState = LerpState.Lerp, float _lerpSpeed = 5, int _lerpCount = 2)
    {
        lerpState = _lerpState;

        lerpSpeed = _lerpSpeed;
        lerpCount = _lerpCount;


    }

    public void StartLerp()
    {
        lerpTimer = defaultTimer;
        lerpState = LerpState.Lerp;
    }

    /// <summary>
    /// Time.deltaTime is scaled time, so the delay stretches or stops with Time.timeScale.
    /// </summary>
    public void StartLerp(float _delay)
    {
        delayTime = _delay;
        delayTimer = 0;
        lerpTimer = defaultTimer;
        lerpState = LerpState.Delay;
    }

    /// <summary>
    /// Resetting lerpCounter lets a later StartLerp run a full lerpCount cycles again.
    /// </summary>
    public void EndLerp()
    {
        lerpState = LerpState.Neutral;
        lerpedColor = startColor;
        ApplyColor(startColor);
        lerpCounter = 0;
        lerpTimer = defaultTimer;
    }

    /// <summary>
    /// Either target or both can be assigned; an unassigned one is skipped.
    /// </summary>
    void ApplyColor(Color _color)
    {
        if (image != null)
        {
            image.color = _color;
        }
        if (sprite != null)
        {
            sprite.color = _color;
        }
    }

    void Update()
    {
        switch (lerpState)
        {
            case LerpState.Lerp:
                lerpTimer += Time.deltaTime * lerpSpeed;

                // One cycle runs the timer from about 0 to 2, and PingPong(t, 1) maps that to
                // start→end→start. At lerpSpeed 5, a cycle lasts about 0.4 seconds.
                if (lerpTimer > lerpDuration * pingPong)
                {
                    lerpTimer = defaultTimer;
                    lerpCounter++;
                }

                // A lerpCount of 0 never ends, so the colour pulses until EndLerp is called.
                if (lerpCounter >= lerpCount && lerpCount != 0)
                {
                    EndLerp();
                    return;
                }

                var next = Mathf.PingPong(lerpTimer, 1);
                lerpedColor = Color.Lerp(startColor, endColor, next);
                ApplyColor(lerpedColor);
                break;

            case LerpState.Delay:
                delayTimer += Time.deltaTime;

                if (delayTimer >= delayTime)
                {
                    StartLerp();
                }
                break;
            default:break;
        }
    }
}
