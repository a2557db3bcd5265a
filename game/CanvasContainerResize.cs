/*
 * Sets this RectTransform's height once, on the first Update, to the vertical spread of the
 * content children's anchored y positions.
 */
using UnityEngine;

public class CanvasContainerResize : MonoBehaviour
{

    private bool _updated = false;
    public Transform contentTransform;

	// Update is called once per frame
	void Update ()
	{
	    if (_updated) return;

        RectTransform thisRectTransform = (RectTransform)transform;

	    // The range starts at 0, so children at y -100 to -400 give a height of 400, not 300.
	    float yMax = 0;
	    float yMin = 0;

        foreach (RectTransform child in contentTransform)
        {
            print("child.anchoredPosition.y " + child.anchoredPosition.y);
            yMin = Mathf.Min(yMin, child.anchoredPosition.y);
            yMax = Mathf.Max(yMax, child.anchoredPosition.y); 
        }

        var finalSize = yMax - yMin;

        print("finalSize " + finalSize + " yMin " + yMin + " yMax "  + yMax);

        thisRectTransform.sizeDelta = new Vector2(thisRectTransform.sizeDelta.x, finalSize);

        // Later frames return at once, so children added afterwards do not resize it.
        _updated = true;
	}
}
