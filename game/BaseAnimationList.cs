using Spine.Unity;
using UnityEngine;

/// <summary>
/// A skeleton with a movement and an emotion track.
/// </summary>
public class BaseAnimationList : MonoBehaviour
{
    public SkeletonAnimation skeleton;
    public AnimTrack TrackMovement = new AnimTrack { index = 0 };
    public AnimTrack TrackEmotion = new AnimTrack { index = 1 };

    /// <summary>
    /// The skeleton must be initialized first.
    /// </summary>
    public AnimationController Init()
    {
        TrackMovement.state = skeleton.AnimationState;
        TrackEmotion.state = skeleton.AnimationState;
        return new AnimationController { skeletonAnimation = skeleton, list = this };
    }
}
