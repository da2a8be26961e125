// Stand-in for DOTween's static DOTween class and its hidden updater (DG.Tweening): creates, drives and kills tweens.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(getter, setter, endValue, duration, (a, b) => a + b, (a, b, f) => a + (b - a) * f);
        }

        public static Tweener To(DOGetter<Rect> getter, DOSetter<Rect> setter, Rect endValue, float duration)
        {
            return new TweenerCore<Rect>(getter, setter, endValue, duration,
                (a, b) => new Rect(a.x + b.x, a.y + b.y, a.width + b.width, a.height + b.height),
                (a, b, f) => new Rect(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f,
                    a.width + (b.width - a.width) * f, a.height + (b.height - a.height) * f));
        }

        /// <summary>Kills the running tweens whose target is targetOrId; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            return TweenManager.ForTarget(targetOrId, t => t.Kill(complete));
        }
    }

    /// <summary>The list of running root tweens and the updater object that advances them.</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent updater;

        internal static void Add(Tween t)
        {
            if (updater == null)
            {
                // No updater yet, or the engine destroyed it with everything else: the old tweens died with it.
                Clear();
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
        }

        internal static void Clear()
        {
            foreach (Tween t in tweens) t.active = false;
            tweens.Clear();
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && t.sequenceParent == null) t.Update(dt);
            }
            tweens.RemoveAll(t => !t.active || t.sequenceParent != null);
        }

        internal static int ForTarget(object target, System.Action<Tween> action)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.sequenceParent != null || !Equals(t.target, target)) continue;
                action(t);
                count++;
            }
            return count;
        }

        internal static void OnUpdaterDestroyed(DOTweenComponent component)
        {
            if (!ReferenceEquals(component, updater)) return;
            Clear();
            updater = null;
        }
    }

    /// <summary>The hidden MonoBehaviour on "[DOTween]" that advances every tween once a frame.</summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            TweenManager.Update(Time.deltaTime);
        }

        void OnDestroy()
        {
            TweenManager.OnUpdaterDestroyed(this);
        }
    }

    /// <summary>What WaitForCompletion returns: waits while the tween runs and is not complete.</summary>
    internal sealed class TweenWaiter : CustomYieldInstruction
    {
        readonly Tween tween;

        internal TweenWaiter(Tween tween)
        {
            this.tween = tween;
        }

        public override bool keepWaiting => tween.active && !tween.isComplete;
    }
}
