// Stand-in for Spine's Skeleton, SkeletonData and Animation: the skeleton's list of named animations with their durations.
using System;
using System.Collections.Generic;

namespace Spine
{
    [Serializable]
    public class Skeleton
    {
        public SkeletonData Data = new SkeletonData();
    }

    [Serializable]
    public class SkeletonData
    {
        public List<Animation> animations = new List<Animation>();

        public Animation FindAnimation(string animationName)
        {
            return animations.Find(a => a.name == animationName);
        }
    }

    [Serializable]
    public class Animation
    {
        public string name;
        /// <summary>Seconds.</summary>
        public float duration;

        public Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }
    }
}
