// Stand-in for DOTween's shortcut extensions (DG.Tweening): DOMove, DOScale, DOFade... on Unity components.
using System;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---- Transform ----

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.position, x => target.position = x, endValue, duration, snapping);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.position.x, x => { Vector3 p = target.position; p.x = x; target.position = p; }, endValue, duration, snapping);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.position.y, x => { Vector3 p = target.position; p.y = x; target.position = p; }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.localPosition.y, x => { Vector3 p = target.localPosition; p.y = x; target.localPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.localPosition.z, x => { Vector3 p = target.localPosition; p.z = x; target.localPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return V3(target, () => target.localScale, x => target.localScale = x, endValue, duration, false);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return F(target, () => target.localScale.x, x => { Vector3 s = target.localScale; s.x = x; target.localScale = s; }, endValue, duration, false);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return F(target, () => target.localScale.y, x => { Vector3 s = target.localScale; s.y = x; target.localScale = s; }, endValue, duration, false);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, () => target.eulerAngles, x => target.eulerAngles = x, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, () => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration, mode);
        }

        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return Jump(target, () => target.position, x => target.position = x, endValue, jumpPower, numJumps, duration);
        }

        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return Jump(target, () => target.localPosition, x => target.localPosition = x, endValue, jumpPower, numJumps, duration);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            // Offsets here keep z at its start value, since the shake stays in the x/y plane.
            // DOTween's own DOShakePosition on a Transform also shakes along z; only its
            // anchored-position shake leaves z out.
            return new ShakeTweener(() => target.localPosition, x => target.localPosition = x, duration, strength, vibrato,
                randomness, snapping, fadeOut) { target = target };
        }

        /// <summary>Moves by byValue, adding each frame's change, so several can run on one transform.</summary>
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 done = Vector3.zero;
            return V3(target, () => done, x => { target.position += x - done; done = x; }, byValue, duration, snapping);
        }

        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 done = Vector3.zero;
            return V3(target, () => done, x => { target.localPosition += x - done; done = x; }, byValue, duration, snapping);
        }

        // ---- RectTransform ----

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return V2(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, snapping);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.anchoredPosition.x, x => { Vector2 p = target.anchoredPosition; p.x = x; target.anchoredPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.anchoredPosition.y, x => { Vector2 p = target.anchoredPosition; p.y = x; target.anchoredPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return V2(target, () => target.sizeDelta, x => target.sizeDelta = x, endValue, duration, snapping);
        }

        public static Sequence DOJumpAnchorPos(this RectTransform target, Vector2 endValue, float jumpPower, int numJumps, float duration)
        {
            return Jump(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, jumpPower, numJumps, duration);
        }

        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return new ShakeTweener(() => target.anchoredPosition, x => target.anchoredPosition = x, duration, strength, vibrato,
                randomness, snapping, fadeOut) { target = target };
        }

        // ---- UI and renderers ----

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return F(target, () => target.color.a, x => { Color c = target.color; c.a = x; target.color = c; }, endValue, duration, false);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Make(target, () => target.color, x => target.color = x, endValue, duration,
                (a, b) => a + b, (a, b, f) => a + (b - a) * f);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return F(target, () => target.color.a, x => { Color c = target.color; c.a = x; target.color = c; }, endValue, duration, false);
        }

        /// <summary>Writes endValue over the text from the left; relative appends it to the text.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            return new TextTweener(target, endValue ?? "", duration) { target = target };
        }

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.horizontalNormalizedPosition, x => target.horizontalNormalizedPosition = x, endValue, duration, snapping);
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.verticalNormalizedPosition, x => target.verticalNormalizedPosition = x, endValue, duration, snapping);
        }

        // ---- control by target ----

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        /// <summary>Sends this target's tweens to their end (OnComplete fires). withCallbacks only concerns
        /// callbacks placed inside sequences, which this replacement has none of.</summary>
        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            return TweenManager.ForTarget(target, t => t.Complete());
        }

        // ---- builders ----

        static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, T> add, Func<T, T, float, T> lerp)
        {
            return new TweenerCore<T>(getter, setter, endValue, duration, add, lerp) { target = target };
        }

        static Tweener F(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration, bool snapping)
        {
            DOSetter<float> set = snapping ? x => setter((float)Math.Round(x)) : setter;
            return Make(target, getter, set, endValue, duration, (a, b) => a + b, (a, b, f) => a + (b - a) * f);
        }

        static Tweener V2(object target, DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration, bool snapping)
        {
            DOSetter<Vector2> set = snapping ? x => setter(new Vector2((float)Math.Round(x.x), (float)Math.Round(x.y))) : setter;
            return Make(target, getter, set, endValue, duration, (a, b) => a + b, (a, b, f) => a + (b - a) * f);
        }

        static Tweener V3(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping)
        {
            DOSetter<Vector3> set = snapping ? x => setter(Snap(x)) : setter;
            return Make(target, getter, set, endValue, duration, (a, b) => a + b, (a, b, f) => a + (b - a) * f);
        }

        internal static Vector3 Snap(Vector3 v)
        {
            return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
        }

        // Euler angles; RotateMode.Fast (not relative) turns each axis the short way, as DOTween does.
        static Tweener Rotation(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            var t = new TweenerCore<Vector3>(getter, setter, endValue, duration, (a, b) => a + b, (a, b, f) => a + (b - a) * f) { target = target };
            if (mode == RotateMode.Fast)
                t.fixEnd = (s, e) => s + new Vector3(ShortTurn(s.x, e.x), ShortTurn(s.y, e.y), ShortTurn(s.z, e.z));
            return t;
        }

        static float ShortTurn(float start, float end)
        {
            if (end > 360) end %= 360;
            float change = end - start;
            float abs = Math.Abs(change);
            if (abs > 180) change = change > 0 ? -(360 - abs) : 360 - abs;
            return change;
        }

        // A sequence (ease OutQuad, target set) holding one jump tweener, as DOTween builds jumps.
        static Sequence Jump(Component target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue,
            float jumpPower, int numJumps, float duration)
        {
            Sequence s = DOTween.Sequence();
            s.Append(new JumpTweener(getter, setter, endValue, jumpPower, Math.Max(1, numJumps), duration) { target = target });
            s.target = target;
            s.easeType = Ease.OutQuad;
            return s;
        }
    }

    /// <summary>x and z move linearly to the end; y rises jumpPower and falls back numJumps times (OutQuad
    /// each half) over a base line from start to end y.</summary>
    internal sealed class JumpTweener : Tweener
    {
        readonly DOGetter<Vector3> getter;
        readonly DOSetter<Vector3> setter;
        readonly Vector3 endValue;
        readonly float power;
        readonly int jumps;
        Vector3 start;

        internal JumpTweener(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float power, int jumps, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.power = power;
            this.jumps = jumps;
            this.duration = duration;
            easeType = Ease.Linear;
        }

        protected override void Startup()
        {
            start = getter();
        }

        protected override void Apply(float time)
        {
            float f = Eased(time, duration);
            Vector3 p = start + (endValue - start) * f;
            float halves = f * jumps * 2;
            int k = Math.Max(0, Math.Min((int)halves, jumps * 2 - 1));
            float u = halves - k;
            float arc = EaseManager.Evaluate(Ease.OutQuad, k % 2 == 0 ? u : 1 - u, 1, 0, 0);
            p.y = start.y + power * arc + (endValue.y - start.y) * EaseManager.Evaluate(Ease.OutQuad, f, 1, 0, 0);
            setter(p);
        }
    }

    /// <summary>Random offsets in the x/y plane, vibrato per second, each turned about the opposite of the
    /// last by up to randomness degrees, shrinking to nothing with fadeOut; ends at the start value.</summary>
    internal sealed class ShakeTweener : Tweener
    {
        readonly DOGetter<Vector3> getter;
        readonly DOSetter<Vector3> setter;
        readonly float strength, randomness;
        readonly int vibrato;
        readonly bool snapping, fadeOut;
        Vector3 start;
        Vector3[] offsets;

        internal ShakeTweener(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, float strength, int vibrato,
            float randomness, bool snapping, bool fadeOut)
        {
            this.getter = getter;
            this.setter = setter;
            this.duration = duration;
            this.strength = strength;
            this.vibrato = vibrato;
            this.randomness = randomness;
            this.snapping = snapping;
            this.fadeOut = fadeOut;
        }

        protected override void Startup()
        {
            start = getter();
            int n = Math.Max(2, (int)(vibrato * duration));
            offsets = new Vector3[n];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 0; i < n - 1; i++)
            {
                if (i > 0) angle = angle - 180 + UnityEngine.Random.Range(-randomness, randomness);
                float size = fadeOut ? strength * (n - 1 - i) / (n - 1) : strength;
                float rad = angle * (float)Math.PI / 180;
                offsets[i] = new Vector3((float)Math.Cos(rad) * size, (float)Math.Sin(rad) * size, 0);
            }
            offsets[n - 1] = Vector3.zero;
        }

        protected override void Apply(float time)
        {
            int n = offsets.Length;
            float segment = duration / n;
            int i = segment > 0 ? Math.Min((int)(time / segment), n - 1) : n - 1;
            Vector3 from = i == 0 ? Vector3.zero : offsets[i - 1];
            float u = Eased(time - i * segment, segment);
            Vector3 p = start + from + (offsets[i] - from) * u;
            setter(snapping ? ShortcutExtensions.Snap(p) : p);
        }
    }

    /// <summary>Reveals endValue character by character, written over the old text (or after it, if relative).</summary>
    internal sealed class TextTweener : Tweener
    {
        readonly Text text;
        readonly string endValue;
        string start;

        internal TextTweener(Text text, string endValue, float duration)
        {
            this.text = text;
            this.endValue = endValue;
            this.duration = duration;
        }

        protected override void Startup()
        {
            start = text.text ?? "";
        }

        protected override void Apply(float time)
        {
            int len = (int)Math.Round(endValue.Length * Eased(time, duration));
            len = Math.Max(0, Math.Min(len, endValue.Length));
            string shown = endValue.Substring(0, len);
            text.text = isRelative ? start + shown : shown + (start.Length > len ? start.Substring(len) : "");
        }
    }
}
