// Stand-in for DOTween's Ease enum and EaseManager (DG.Tweening.Core.Easing): Robert Penner's easing curves.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// DOTween's own Ease enum also has Flash, InFlash, OutFlash and InOutFlash plus internal
    /// members; this stub stops at InOutBounce, so those eases cannot be named here.
    /// </summary>
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }
}

namespace DG.Tweening.Core.Easing
{
    /// <summary>
    /// DOTween's EaseManager.Evaluate also takes a custom ease function; this stub's Evaluate has
    /// no such parameter, so only the built-in curves can be evaluated.
    /// </summary>
    public static class EaseManager
    {
        const float PiOver2 = (float)(Math.PI * 0.5);
        const float TwoPi = (float)(Math.PI * 2);

        /// <summary>Eased fraction (0 at time 0, 1 at time == duration; Back/Elastic overshoot).
        /// Unset falls to OutQuad, DOTween's default.</summary>
        public static float Evaluate(Ease easeType, float time, float duration, float overshootOrAmplitude, float period)
        {
            if (duration <= 0) return 1;
            float s;
            switch (easeType)
            {
                case Ease.Linear:
                    return time / duration;
                case Ease.InSine:
                    return -(float)Math.Cos(time / duration * PiOver2) + 1;
                case Ease.OutSine:
                    return (float)Math.Sin(time / duration * PiOver2);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * time / duration) - 1);
                case Ease.InQuad:
                    return (time /= duration) * time;
                case Ease.InOutQuad:
                    if ((time /= duration * 0.5f) < 1) return 0.5f * time * time;
                    return -0.5f * ((--time) * (time - 2) - 1);
                case Ease.InCubic:
                    return (time /= duration) * time * time;
                case Ease.OutCubic:
                    return (time = time / duration - 1) * time * time + 1;
                case Ease.InOutCubic:
                    if ((time /= duration * 0.5f) < 1) return 0.5f * time * time * time;
                    return 0.5f * ((time -= 2) * time * time + 2);
                case Ease.InQuart:
                    return (time /= duration) * time * time * time;
                case Ease.OutQuart:
                    return -((time = time / duration - 1) * time * time * time - 1);
                case Ease.InOutQuart:
                    if ((time /= duration * 0.5f) < 1) return 0.5f * time * time * time * time;
                    return -0.5f * ((time -= 2) * time * time * time - 2);
                case Ease.InQuint:
                    return (time /= duration) * time * time * time * time;
                case Ease.OutQuint:
                    return (time = time / duration - 1) * time * time * time * time + 1;
                case Ease.InOutQuint:
                    if ((time /= duration * 0.5f) < 1) return 0.5f * time * time * time * time * time;
                    return 0.5f * ((time -= 2) * time * time * time * time + 2);
                case Ease.InExpo:
                    return time == 0 ? 0 : (float)Math.Pow(2, 10 * (time / duration - 1));
                case Ease.OutExpo:
                    if (time == duration) return 1;
                    return -(float)Math.Pow(2, -10 * time / duration) + 1;
                case Ease.InOutExpo:
                    if (time == 0) return 0;
                    if (time == duration) return 1;
                    if ((time /= duration * 0.5f) < 1) return 0.5f * (float)Math.Pow(2, 10 * (time - 1));
                    return 0.5f * (-(float)Math.Pow(2, -10 * --time) + 2);
                case Ease.InCirc:
                    return -((float)Math.Sqrt(1 - (time /= duration) * time) - 1);
                case Ease.OutCirc:
                    return (float)Math.Sqrt(1 - (time = time / duration - 1) * time);
                case Ease.InOutCirc:
                    if ((time /= duration * 0.5f) < 1) return -0.5f * ((float)Math.Sqrt(1 - time * time) - 1);
                    return 0.5f * ((float)Math.Sqrt(1 - (time -= 2) * time) + 1);
                case Ease.InElastic:
                    if (time == 0) return 0;
                    if ((time /= duration) == 1) return 1;
                    if (period == 0) period = duration * 0.3f;
                    s = ElasticShift(ref overshootOrAmplitude, period);
                    return -(overshootOrAmplitude * (float)Math.Pow(2, 10 * (time -= 1))
                        * (float)Math.Sin((time * duration - s) * TwoPi / period));
                case Ease.OutElastic:
                    if (time == 0) return 0;
                    if ((time /= duration) == 1) return 1;
                    if (period == 0) period = duration * 0.3f;
                    s = ElasticShift(ref overshootOrAmplitude, period);
                    return overshootOrAmplitude * (float)Math.Pow(2, -10 * time)
                        * (float)Math.Sin((time * duration - s) * TwoPi / period) + 1;
                case Ease.InOutElastic:
                    if (time == 0) return 0;
                    if ((time /= duration * 0.5f) == 2) return 1;
                    if (period == 0) period = duration * (0.3f * 1.5f);
                    s = ElasticShift(ref overshootOrAmplitude, period);
                    if (time < 1)
                        return -0.5f * (overshootOrAmplitude * (float)Math.Pow(2, 10 * (time -= 1))
                            * (float)Math.Sin((time * duration - s) * TwoPi / period));
                    return overshootOrAmplitude * (float)Math.Pow(2, -10 * (time -= 1))
                        * (float)Math.Sin((time * duration - s) * TwoPi / period) * 0.5f + 1;
                case Ease.InBack:
                    return (time /= duration) * time * ((overshootOrAmplitude + 1) * time - overshootOrAmplitude);
                case Ease.OutBack:
                    return (time = time / duration - 1) * time * ((overshootOrAmplitude + 1) * time + overshootOrAmplitude) + 1;
                case Ease.InOutBack:
                    s = overshootOrAmplitude * 1.525f;
                    if ((time /= duration * 0.5f) < 1) return 0.5f * (time * time * ((s + 1) * time - s));
                    return 0.5f * ((time -= 2) * time * ((s + 1) * time + s) + 2);
                case Ease.InBounce:
                    return 1 - OutBounce(duration - time, duration);
                case Ease.OutBounce:
                    return OutBounce(time, duration);
                case Ease.InOutBounce:
                    if (time < duration * 0.5f) return (1 - OutBounce(duration - time * 2, duration)) * 0.5f;
                    return OutBounce(time * 2 - duration, duration) * 0.5f + 0.5f;
                default: // OutQuad, also for Unset
                    return -(time /= duration) * (time - 2);
            }
        }

        static float ElasticShift(ref float amplitude, float period)
        {
            if (amplitude < 1)
            {
                amplitude = 1;
                return period / 4;
            }
            return period / TwoPi * (float)Math.Asin(1 / amplitude);
        }

        static float OutBounce(float time, float duration)
        {
            if ((time /= duration) < 1 / 2.75f) return 7.5625f * time * time;
            if (time < 2 / 2.75f) return 7.5625f * (time -= 1.5f / 2.75f) * time + 0.75f;
            if (time < 2.5f / 2.75f) return 7.5625f * (time -= 2.25f / 2.75f) * time + 0.9375f;
            return 7.5625f * (time -= 2.625f / 2.75f) * time + 0.984375f;
        }
    }
}
