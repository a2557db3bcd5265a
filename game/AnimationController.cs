using System;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// One track of a skeleton. Its time scale applies to the entry playing and to those set after.
/// </summary>
public class AnimTrack
{
    public int index;
    public float timeScale = 1f;
    public AnimationState state;

    public void setTimeScale(float timeScale)
    {
        this.timeScale = timeScale;
        TrackEntry current = state.GetCurrent(index);
        if (current != null)
        {
            current.TimeScale = timeScale;
        }
    }

    public TrackEntry Set(string anim, bool loop)
    {
        TrackEntry entry = state.SetAnimation(index, anim, loop);
        entry.TimeScale = timeScale;
        return entry;
    }

    public TrackEntry Add(string anim, bool loop, float delay)
    {
        TrackEntry entry = state.AddAnimation(index, anim, loop, delay);
        entry.TimeScale = timeScale;
        return entry;
    }
}

/// <summary>
/// A list of animation names.
/// </summary>
[Serializable]
public class AnimList
{
    public List<string> names = new List<string>();

    public string SpecificAnim(int index)
    {
        return names[index];
    }

    public string RandomAnim()
    {
        return names[UnityEngine.Random.Range(0, names.Count)];
    }
}

/// <summary>
/// Plays animations on a skeleton's movement track.
/// </summary>
public class AnimationController
{
    public SkeletonAnimation skeletonAnimation;
    public BaseAnimationList list;

    /// <summary>
    /// Left and Right turn the skeleton; Neutral keeps its facing.
    /// </summary>
    public void Face(Direction direction)
    {
        if (direction != Direction.Neutral)
        {
            skeletonAnimation.flipX = direction == Direction.Left;
        }
    }

    public void PlayAnimation(string anim, bool loop, Direction direction)
    {
        Face(direction);
        list.TrackMovement.Set(anim, loop);
    }

    public void AddToPlaySequence(string anim, bool loop, float delay)
    {
        list.TrackMovement.Add(anim, loop, delay);
    }

    public void ResetTrack(AnimTrack track)
    {
        skeletonAnimation.AnimationState.ClearTrack(track.index);
    }
}
