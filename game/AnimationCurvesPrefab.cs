using UnityEngine;

/// <summary>
/// The shared curves, one per AnimationCurves member, in the enum's order.
/// </summary>
public class AnimationCurvesPrefab : MonoBehaviour
{
    public AnimationCurve[] curves =
    {
        AnimationCurve.EaseInOut(0f, 0f, 1f, 1f),
        new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.7f, 1.15f), new Keyframe(1f, 1f)),
        new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f))
    };

    public AnimationCurve GetCurveByType(AnimationCurves type)
    {
        return curves[(int)type];
    }
}
