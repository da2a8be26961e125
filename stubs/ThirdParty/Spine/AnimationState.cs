// Stand-in for Spine's AnimationState and TrackEntry: which animation plays on each track, its time, and the Complete callback at its end.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; internal set; }
        public float TrackTime { get; internal set; }
        public event AnimationState.TrackEntryDelegate Complete;
        // Track time at which Complete is next due.
        internal float nextEnd;

        internal void OnComplete()
        {
            if (Complete != null)
            {
                Complete(this);
            }
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        /// <summary>Raised when a non-looping animation reaches its end, and at the end of each pass of a looping one.</summary>
        public event TrackEntryDelegate Complete;

        readonly SkeletonData _data;
        readonly Dictionary<int, TrackEntry> _tracks = new Dictionary<int, TrackEntry>();

        public AnimationState(SkeletonData data)
        {
            _data = data;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = _data.FindAnimation(animationName);
            if (animation == null)
            {
                throw new ArgumentException("Animation not found: " + animationName, "animationName");
            }
            TrackEntry entry = new TrackEntry { Animation = animation, Loop = loop, nextEnd = animation.duration };
            _tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>Advances every track by delta seconds.</summary>
        public void Update(float delta)
        {
            foreach (TrackEntry entry in new List<TrackEntry>(_tracks.Values))
            {
                entry.TrackTime += delta;
                if (entry.TrackTime >= entry.nextEnd)
                {
                    float duration = entry.Animation.duration;
                    entry.nextEnd = entry.Loop && duration > 0 ? entry.nextEnd + duration : float.PositiveInfinity;
                    entry.OnComplete();
                    if (Complete != null)
                    {
                        Complete(entry);
                    }
                }
            }
        }
    }
}
