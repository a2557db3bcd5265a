/*
 * Shows or hides the popup by switching its whole GameObject on or off.
 */
using UnityEngine;

public class PopupBase : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
