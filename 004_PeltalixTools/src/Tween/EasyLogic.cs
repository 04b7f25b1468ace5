/*
 * Maps a progress value t through a chosen easing curve and returns the eased progress that the
 * tween loops pass to their Lerp calls. The first ApplyEase holds every curve except ping-pong.
 * The second overload handles only ping-pong, which needs a period length. The private
 * EaseOutBounce lets the bounce-in and in-out curves reuse the out-bounce shape. Each curve gives
 * 0 at t = 0 and 1 at t = 1, within float rounding, while the Back and Elastic curves pass outside
 * 0..1 in between.
 */
using Peltalix.Tools.Tween.Data;
using UnityEngine;

namespace Peltalix.Tools.Tween
{
    public class EasyLogic
    {
        /// <summary>
        /// Expects t in 0..1. The tween loops compute t as elapsed time over Duration while elapsed
        /// is below Duration, so t normally stays in [0, 1). Cases that shift t with t-- change
        /// only this method's copy of the argument.
        /// </summary>
        public static float ApplyEase(Easy easeType, float t)
        {
            switch (easeType)
            {
                case Easy.Linear: return t;
                case Easy.EaseIn: return t * t;
                case Easy.EaseOut: return t * (2 - t);
                // Two quadratic halves meet at t = 0.5, where both give 0.5: 2·0.25 = 0.5 and -1 +
                // 3·0.5 = 0.5.
                case Easy.EaseInOut: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                case Easy.EaseInCubic: return t * t * t;
                case Easy.EaseOutCubic: t--; return t * t * t + 1;
                case Easy.EaseInOutCubic:
                    return t < 0.5f ? 4 * t * t * t : (t - 1) * (2 * t - 2) * (2 * t - 2) + 1;
                case Easy.EaseInQuart: return t * t * t * t;
                case Easy.EaseOutQuart: t--; return 1 - t * t * t * t;
                case Easy.EaseInOutQuart:
                    // The prefix decrement runs before the other factors are read, so every t in
                    // that product is already t - 1. For example, t = 0.75 gives 1 - 8·(-0.25)^4 =
                    // 0.96875.
                    return t < 0.5f ? 8 * t * t * t * t : 1 - 8 * (--t) * t * t * t;
                case Easy.EaseInQuint: return t * t * t * t * t;
                case Easy.EaseOutQuint: t--; return 1 + t * t * t * t * t;
                case Easy.EaseInOutQuint:
                    return t < 0.5f ? 16 * t * t * t * t * t : 1 + 16 * (--t) * t * t * t * t;
                case Easy.EaseInSine:
                    return 1f - Mathf.Cos(t * Mathf.PI / 2);
                case Easy.EaseOutSine:
                    return Mathf.Sin(t * Mathf.PI / 2);
                case Easy.EaseInOutSine:
                    return -(Mathf.Cos(Mathf.PI * t) - 1) / 2f;
                case Easy.EaseInExpo:
                    // At t = 0 the bare formula would give 2^-10 ≈ 0.00098, so 0 is returned
                    // instead. EaseOutExpo does the same at t = 1.
                    return (t == 0) ? 0 : Mathf.Pow(2f, 10 * (t - 1));
                case Easy.EaseOutExpo:
                    return (t == 1) ? 1 : 1f - Mathf.Pow(2f, -10 * t);
                case Easy.EaseInOutExpo:
                    if (t == 0)
                        return 0f;
                    if (t == 1)
                        return 1f;
                    return t < 0.5f ? Mathf.Pow(2f, 20 * t - 10) / 2f : (2f - Mathf.Pow(2f, -20 * t + 10)) / 2f;
                case Easy.EaseInCirc:
                    return 1 - Mathf.Sqrt(1 - t * t);
                case Easy.EaseOutCirc:
                    t--;
                    return Mathf.Sqrt(1 - t * t);
                case Easy.EaseInOutCirc:
                    return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (Mathf.Sqrt(1f - (-2f * t + 2f) * (-2f * t + 2f)) + 1) / 2f;
                case Easy.EaseInBack:
                    // Dips below zero before rising: t = 0.5 gives 0.25·(1.35079 - 1.70158) ≈
                    // -0.088. The Lerp calls in the tweens shown clamp this back to the start
                    // value.
                    return t * t * (2.70158f * t - 1.70158f);
                case Easy.EaseOutBack:
                    t--;
                    return 1 + t * t * (2.70158f * t + 1.70158f);
                case Easy.EaseInOutBack:
                    return t < 0.5f ? t * t * (7 * t - 2.5f) * 2 : (t - 1) * (t - 1) * 2 * (7 * (t - 1) + 2.5f) + 1;
                case Easy.EaseInElastic:
                    if (t == 0)
                        return 0;
                    if (t == 1)
                        return 1;
                    return -Mathf.Pow(2, 10 * (t - 1)) * Mathf.Sin((t - 1.1f) * 5 * Mathf.PI);
                case Easy.EaseOutElastic:
                    if (t == 0)
                        return 0;
                    if (t == 1)
                        return 1;
                    return Mathf.Pow(2, -10 * t) * Mathf.Sin((t - 0.1f) * 5 * Mathf.PI) + 1;
                case Easy.EaseInOutElastic:
                    if (t == 0)
                        return 0;
                    if (t == 1)
                        return 1;
                    return (t < 0.5f) ? -(Mathf.Pow(2f, 20f * t - 10f) * Mathf.Sin((20f * t - 11.125f) * 2f * Mathf.PI / 4.5f)) / 2f : Mathf.Pow(2f, -20f * t + 10f) * Mathf.Sin((20f * t - 11.125f) * 2f * Mathf.PI / 4.5f) / 2f + 1;
                case Easy.EaseInBounce:
                    // Mirrors the out-bounce in both time and value. For example, t = 0.8 asks
                    // EaseOutBounce(0.2), which falls in the first arc: 7.5625·0.04 = 0.3025, so
                    // the result is 0.6975.
                    return 1 - EaseOutBounce(1 - t);
                case Easy.EaseOutBounce:
                    // Four parabolic arcs, split at 1/2.75, 2/2.75 and 2.5/2.75. Each later arc is
                    // re-centred on its midpoint and sits on a higher floor (0.75, 0.9375,
                    // 0.984375), so the bounces shrink toward 1.
                    if (t < 1 / 2.75f)
                        return 7.5625f * t * t;
                    if (t < 2 / 2.75f)
                        return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
                    if (t < 2.5f / 2.75f)
                        return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
                    return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
                case Easy.EaseInOutBounce:
                    return t < 0.5f ? (1f - EaseOutBounce(1f - 2f * t)) / 2f : (1f + EaseOutBounce(2f * t - 1f)) / 2f;
                // EasePingPong also lands here, so passing it to this overload gives plain linear
                // progress.
                default: return t;
            }
        }

        /// <summary>
        /// Handles only EasePingPong. Mathf.PingPong moves t up to time and back down again, so
        /// with time = 1 an input of 1.3 returns 0.7. Any other curve throws ArgumentException.
        /// </summary>
        public static float ApplyEase(Easy easeType, float t, float time)
        {
            switch (easeType)
            {
                case Easy.EasePingPong: return Mathf.PingPong(t, time);
                default: throw new System.ArgumentException("Only for easing ping pong");
            }
        }

        private static float EaseOutBounce(float t)
        {
            if (t < 1 / 2.75f)
                return 7.5625f * t * t;
            if (t < 2 / 2.75f)
                return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
            if (t < 2.5f / 2.75f)
                return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
            return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
        }
    }
}
