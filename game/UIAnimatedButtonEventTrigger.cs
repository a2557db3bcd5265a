/*
 * Placed on a child of a button, this passes pointer events up to the parent. A click invokes the
 * parent Button's onClick and/or flips its Toggle, and pointer down and up drive the parent
 * UIAnimatedButton's pressed animation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIAnimatedButtonEventTrigger : EventTrigger
{
    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        // Button and Toggle are checked separately, so a parent with both gets both actions.
        Button _button = transform.parent.GetComponent<Button>();
        if(_button != null)
            _button.onClick.Invoke();
        Toggle _toggle = transform.parent.GetComponent<Toggle>(); 
        if(_toggle != null)
        {
            _toggle.isOn = !_toggle.isOn;
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        // The parent must have a UIAnimatedButton, or this line throws a NullReferenceException.
        transform.parent.GetComponent<UIAnimatedButton>().clicked = true;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        transform.parent.GetComponent<UIAnimatedButton>().clicked = false;
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
    }
}
