/*
 * Turns a touch into a one-shot click. OnTouch stores the touch and its start point. Update marks
 * the button Clicked when the touch ends near that point. clicked() clears the flag, so subclasses
 * call base.Update and then clicked() once per frame.
 */
using UnityEngine;
using CalneNor;

public class MachineButton : MonoBehaviour, ITouchable {

	public TutoTouch touch;
    public ButtonState state = ButtonState.Neutral;
    private Vector2 clickPos;

	// Use this for initialization
	void Awake () {
		state = ButtonState.Neutral;
	}

	public void OnTouch (TutoTouch _touch) {
		if(_touch==null)
			return;

		touch = _touch;
        clickPos = touch.screenPos;
	}

    public virtual void SetClicked()
    {
        state = ButtonState.Clicked;
        touch = null;
    }
	/// <summary>
	/// Returns true once per click and resets the state, so a second call in the same frame gets
	/// false.
	/// </summary>
	public bool clicked()
	{
		if(state == ButtonState.Clicked)
		{
            state = ButtonState.Neutral;
			touch = null;
			return true;
		}
		
		return false;
	}
	
	public virtual void Update()
	{
        // A release more than 50 screen units from the press counts as a drag, not a click.
        if (touch!=null && touch.touch.phase == TouchPhase.Ended && Vector2.Distance(touch.screenPos, clickPos) < 50)
        {
            SetClicked();
        }
	}
}
