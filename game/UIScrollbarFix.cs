/*
 * Each frame, sets the scroll rect's vertical position from the scrollbar: value 0.8 with handle
 * size 0.2 gives 0.7, and x is held at 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScrollbarFix : MonoBehaviour
{
    public ScrollRect scrollRect;
    public Scrollbar scrollbar;

    private void Update()
    {
        scrollRect.normalizedPosition = new Vector2(0, scrollbar.value - scrollbar.size / 2);
    }
}
