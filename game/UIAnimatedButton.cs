/*
 * Scales the object by an offset read from an AnimationCurve that plays forward while clicked is
 * true and backward when it is false. UIAnimatedButtonEventTrigger sets clicked on a child's
 * pointer down and up. The offset is added on top of the existing scale, so other scale changes
 * are kept.
 */
using UnityEngine;

public class UIAnimatedButton : MonoBehaviour
{
    public float animationSpeed = 2f;
    public float amplitude = 1f;

    [HideInInspector]
    public bool clicked;

    public GameObject curvesPrefab;
    public AnimationCurves curve;
    public AnimationCurve selectedCurve;

    float animationTime = 0;
    float lastScale;
    float scaleVelocity = 0;
    float scale;

    private void Awake()
    {
        // Needs curvesPrefab to carry an AnimationCurvesPrefab component.
        selectedCurve = curvesPrefab.GetComponent<AnimationCurvesPrefab>().GetCurveByType(curve);
    }

    void LateUpdate()
    {
        if (clicked)
        {
            animationTime += Time.deltaTime * animationSpeed;
        }
        else
        {
            animationTime -= Time.deltaTime * animationSpeed;
        }

        animationTime = Mathf.Clamp01(animationTime);

        float next = 0;

        if (clicked)
        {
            next = selectedCurve.Evaluate(animationTime);
        }
        else
        {
            // Release mirrors the curve so the motion plays in reverse: animationTime 0.25 reads 1
            // - curve(0.75), and at 0 it reads 1 - curve(1), which is 0 for a curve ending at 1.
            next = 1 - selectedCurve.Evaluate(1 - animationTime);
        }

        // Last frame's offset is removed before the new one is added, so the curve never compounds
        // onto the base scale.
        transform.localScale -= Vector3.one * lastScale;

        float nextScale = next * amplitude;
        scale = Mathf.SmoothDamp(scale, nextScale, ref scaleVelocity, 0.02f);
        transform.localScale += Vector3.one * scale;

        lastScale = scale;


    }


}
