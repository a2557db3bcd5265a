/*
 * Starts a scale pulse and a colour pulse on every element of objList, each after its own random
 * delay between 0 and 1 second, so the elements do not animate in step.
 */
using UnityEngine;

public class AnimatedImage : MonoBehaviour
{
    public RectTransform[] objList;
    public RectTransform bounds;
    float minDelay = 0;
    float maxDelay = 1;

    void Start()
    {
        foreach (var o in objList)
        {
            // Each element needs both a LerpScale and a LerpColor; the two draws are separate, so
            // the scale and the colour of one element start at different times.
            o.GetComponent<LerpScale>().StartLerp(Random.Range(minDelay, maxDelay));
            o.GetComponent<LerpColor>().StartLerp(Random.Range(minDelay, maxDelay));
        }
    }
}
