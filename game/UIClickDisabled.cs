/*
 * Plays the NotEnough sound when this object is clicked while its CanvasGroup, which must be on
 * the same object, is not interactable.
 */
using CalneNor.Common;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIClickDisabled : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!GetComponent<CanvasGroup>().interactable)
        {
            SoundController.instance.PlaySound(Sounds.NotEnough);
        }
    }
}
