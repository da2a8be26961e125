// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening): the timeline of one tween or a sequence of them.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360 }

    /// <summary>
    /// A tween's timeline: delay, then duration * loops. Root tweens are advanced by the updater
    /// (DOTween.cs); tweens inside a Sequence are moved by their sequence.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        internal bool isRelative;
        internal TweenCallback onStart, onUpdate, onComplete;
        internal bool active = true;
        internal bool isComplete;
        internal bool started;

        // Set when the tween is placed in a sequence.
        internal Sequence sequenceParent;
        internal float seqStart;
        internal bool seqDone;

        float delayElapsed;
        bool delayDone;
        float position; // time since the delay ended, over all loops

        protected Tween()
        {
            TweenManager.Add(this);
        }

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        /// <summary>One frame of a root tween.</summary>
        internal void Update(float dt)
        {
            if (TargetDestroyed)
            {
                DoKill();
                return;
            }
            if (!delayDone)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
                delayDone = true;
            }
            Goto(position + dt);
        }

        /// <summary>Moves to a time after the delay, applies the value and fires callbacks.</summary>
        internal void Goto(float to)
        {
            if (!started)
            {
                started = true;
                Startup();
                Fire(onStart);
                if (!active) return;
            }
            bool done = (loops >= 0 && to >= FullDuration) || duration <= 0;
            position = done ? (loops < 0 ? 0 : FullDuration) : Math.Max(0, to);
            int loop;
            float time;
            if (done)
            {
                loop = Math.Max(loops - 1, 0);
                time = duration;
            }
            else
            {
                loop = (int)(position / duration);
                time = position - loop * duration;
            }
            bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            ApplyAt(loop, backwards ? duration - time : time);
            if (!active) return;
            Fire(onUpdate);
            if (!active) return;
            if (!done)
            {
                isComplete = false;
                return;
            }
            if (isComplete) return;
            isComplete = true;
            Fire(onComplete);
            if (sequenceParent == null && active) DoKill();
        }

        /// <summary>Goes to the end at once (not for infinite loops), firing OnComplete.</summary>
        internal void Complete()
        {
            if (!active || loops < 0 || sequenceParent != null) return;
            delayDone = true;
            Goto(FullDuration);
        }

        internal virtual void DoKill()
        {
            active = false;
        }

        /// <summary>Ease value (0 at start, 1 at end, may overshoot) of a time inside one loop.</summary>
        internal float Eased(float time, float length)
        {
            if (length <= 0) return 1;
            if (easeCurve != null)
            {
                Keyframe[] keys = easeCurve.keys;
                float curveLength = keys.Length > 0 ? keys[keys.Length - 1].time : 1;
                return easeCurve.Evaluate(time / length * curveLength);
            }
            return EaseManager.Evaluate(easeType, time, length, 1.70158f, 0);
        }

        protected abstract void Startup();

        /// <summary>Applies the state at `time` (already mirrored for yoyo) of loop number `loop`.</summary>
        internal abstract void ApplyAt(int loop, float time);

        /// <summary>Runs a callback as DOTween's safe mode does: an error is logged, not thrown.</summary>
        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogWarning("An error inside a tween callback was silently taken care of > " + e);
            }
        }
    }

    /// <summary>A tween of one value.</summary>
    public abstract class Tweener : Tween
    {
        internal override void ApplyAt(int loop, float time)
        {
            if (TargetDestroyed) return;
            try
            {
                Apply(time);
            }
            catch (Exception e)
            {
                Debug.LogWarning("Target or field is missing/null, tween killed > " + e.Message);
                Tween root = this;
                while (root.sequenceParent != null) root = root.sequenceParent;
                root.DoKill();
            }
        }

        protected abstract void Apply(float time);
    }

    /// <summary>Tweens a value read by a getter and written by a setter.</summary>
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly T endValue;
        readonly Func<T, T, T> add;
        readonly Func<T, T, float, T> lerp;
        // Adjusts an absolute end value once the start is known (shortest-way rotations).
        internal Func<T, T, T> fixEnd;
        T start, end;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, T> add, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.add = add;
            this.lerp = lerp;
        }

        protected override void Startup()
        {
            start = getter();
            end = isRelative ? add(start, endValue) : endValue;
            if (fixEnd != null && !isRelative) end = fixEnd(start, end);
        }

        protected override void Apply(float time)
        {
            setter(lerp(start, end, Eased(time, duration)));
        }
    }

    /// <summary>A timeline of tweens and intervals, itself a tween (ease Linear by default).</summary>
    public sealed class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();
        int cycle = -1;
        bool cycleBackwards;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal void Add(Tween t, float at)
        {
            if (t == null || t.sequenceParent != null) return;
            t.sequenceParent = this;
            if (t.loops < 0) t.loops = 1;
            t.seqStart = at + t.delay;
            t.delay = 0;
            children.Add(t);
            duration = Math.Max(duration, t.seqStart + t.FullDuration);
        }

        protected override void Startup()
        {
        }

        internal override void ApplyAt(int loop, float time)
        {
            if (loop != cycle)
            {
                if (cycle >= 0)
                {
                    Drive(cycleBackwards ? 0 : duration, cycleBackwards);
                    if (!active) return;
                    if (loopType == LoopType.Restart)
                    {
                        for (int i = children.Count - 1; i >= 0; i--)
                            if (children[i].started) children[i].Goto(0);
                    }
                }
                cycle = loop;
                cycleBackwards = loopType == LoopType.Yoyo && loop % 2 == 1;
                foreach (Tween c in children) c.seqDone = false;
            }
            float p = duration > 0 ? Mathf.Clamp(Eased(time, duration) * duration, 0, duration) : 0;
            Drive(p, cycleBackwards);
        }

        // Moves every child whose span was reached in this cycle and that has not passed it yet.
        void Drive(float p, bool backwards)
        {
            if (!backwards)
            {
                for (int i = 0; i < children.Count && active; i++)
                {
                    Tween c = children[i];
                    if (c.seqDone || p < c.seqStart) continue;
                    c.Goto(Math.Min(p - c.seqStart, c.FullDuration));
                    if (p >= c.seqStart + c.FullDuration) c.seqDone = true;
                }
            }
            else
            {
                for (int i = children.Count - 1; i >= 0 && active; i--)
                {
                    Tween c = children[i];
                    if (c.seqDone || p > c.seqStart + c.FullDuration) continue;
                    c.Goto(Math.Max(p - c.seqStart, 0));
                    if (p <= c.seqStart) c.seqDone = true;
                }
            }
        }

        internal override void DoKill()
        {
            base.DoKill();
            foreach (Tween c in children) c.DoKill();
        }
    }
}
