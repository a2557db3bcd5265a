// Stand-in for the Spine animation runtime (Spine, Spine.Unity) and the DOTween namespace
// (imported, nothing used). No skeleton data ships: an animation is a name that lasts the time
// the host sets in SkeletonAnimation.durations (defaultDuration otherwise); nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    public class TrackEntry
    {
        public int TrackIndex;
        public string AnimationName;
        public bool Loop;
        public float TimeScale = 1f;
        public float Delay;
        public float TrackTime;
        public float Duration;
        internal TrackEntry next;
    }

    /// <summary>Tracks of entries; each entry runs for its duration, raising Complete at the end
    /// of each loop, and a queued entry follows when the one before it completes.</summary>
    public class AnimationState
    {
        Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
        public event TrackEntryDelegate Complete;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry e = Make(trackIndex, animationName, loop);
            tracks[trackIndex] = e;
            return e;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                TrackEntry first = SetAnimation(trackIndex, animationName, loop);
                first.TrackTime = -delay;
                return first;
            }
            while (last.next != null)
            {
                last = last.next;
            }
            last.next = Make(trackIndex, animationName, loop);
            last.next.Delay = delay;
            return last.next;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return tracks.TryGetValue(trackIndex, out TrackEntry e) ? e : null;
        }

        public void ClearTrack(int trackIndex)
        {
            tracks.Remove(trackIndex);
        }

        static TrackEntry Make(int trackIndex, string name, bool loop)
        {
            float d;
            if (!Spine.Unity.SkeletonAnimation.durations.TryGetValue(name, out d))
            {
                d = Spine.Unity.SkeletonAnimation.defaultDuration;
            }
            return new TrackEntry { TrackIndex = trackIndex, AnimationName = name, Loop = loop, Duration = d };
        }

        public void Update(float delta)
        {
            foreach (TrackEntry e in new List<TrackEntry>(tracks.Values))
            {
                float before = e.TrackTime;
                e.TrackTime += delta * e.TimeScale;
                if (e.Duration <= 0f || e.TrackTime < 0f)
                {
                    continue;
                }
                int loopsBefore = before < 0f ? 0 : (int)(before / e.Duration);
                int loopsNow = (int)(e.TrackTime / e.Duration);
                if (loopsNow > loopsBefore && (e.Loop || loopsBefore == 0))
                {
                    Complete?.Invoke(e);
                }
                if (e.next != null && e.TrackTime >= e.Duration * (e.Loop ? loopsNow : 1) + e.next.Delay && loopsNow > 0)
                {
                    tracks[e.TrackIndex] = e.next;
                }
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public static float defaultDuration = 1f;
        public static Dictionary<string, float> durations = new Dictionary<string, float>();

        /// <summary>The skeleton faces left when flipped.</summary>
        public bool flipX;

        public AnimationState AnimationState { get; private set; }

        public virtual void Initialize(bool overwrite, bool quiet = false)
        {
            if (AnimationState == null || overwrite)
            {
                AnimationState = new AnimationState();
            }
        }

        void Update()
        {
            if (AnimationState != null)
            {
                AnimationState.Update(Time.deltaTime);
            }
        }
    }
}

namespace DG.Tweening
{
    // A namespace reaches another assembly only through a type in it; nothing here is called.
    public static class DOTween
    {
    }
}
