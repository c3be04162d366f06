/*
 * Extension methods on Transform that fill in defaults and forward to the TweenAnimation service
 * found through ExtensionsBase. The scale and position overloads chain down to Tween, which passes
 * every argument on unchanged. StopAllTweens reaches Stop the same way.
 */
using UnityEngine;
using System;
using CyreLor;

namespace CyreLor
{
    public static class TweenExtensions
    {
        /// <summary>
        /// A short pulse: from the current scale to a uniform 0.95 over 0.04 s. The PingPong
        /// default is passed through, and TweenAnimation adds a return leg only for Cycle.
        /// </summary>
        public static void TweenScale(this Transform transform, Action onEndCallback, TweenMode mode = TweenMode.PingPong, int cycles = 1)
        {
            transform.TweenScale(onEndCallback, 0.95f, 0.04f, mode, cycles);
        }

        public static void TweenScale(this Transform transform, Action onEndCallback, Vector3 startScale, Vector3 targetScale, float time, TweenMode mode, int cycles = 1)
        {
            transform.Tween(onEndCallback, TweenParameter.Scale, startScale, targetScale, time, 0, mode, cycles);
        }

        /// <summary>
        /// Checks Exists first, so it does nothing when no service is registered. Tween does no
        /// such check.
        /// </summary>
        public static void StopAllTweens(this Transform transform)
        {
            if (ExtensionsBase.Exists(StaticType.TweenAnimation))
            {
                ExtensionsBase.Instance<ITweenAnimation>(StaticType.TweenAnimation).Stop(transform);
            }
        }

        /// <summary>
        /// The start is the current localScale, so a call made while the object is already scaled
        /// tweens from there. A size of 1.2 gives a target of (1.2, 1.2, 1.2).
        /// </summary>
        public static void TweenScale(this Transform transform, Action onEndCallback, float size, float time, TweenMode mode = TweenMode.PingPong, int cycles = 1)
        {
            var startScale = transform.localScale;
            var endScale = Vector3.one * size;

            transform.Tween(onEndCallback, TweenParameter.Scale, startScale, endScale, time, 0, mode, cycles);
        }

        public static void TweenPosition(this Transform transform, Action onEndCallback, Vector3 startValue, Vector3 targetValue, float time, TweenMode mode = TweenMode.PingPong, int cycles = 1, float delay = 0f)
        {
            transform.Tween(onEndCallback, TweenParameter.Position, startValue, targetValue, time, delay, mode, cycles);
        }

        /// <summary>
        /// Starts from the current localPosition, with one cycle and no delay.
        /// </summary>
        public static void TweenPosition(this Transform transform, Action onEndCallback, Vector3 targetValue, float time = 0.5f, TweenMode mode = TweenMode.PingPong)
        {
            transform.TweenPosition(onEndCallback, transform.localPosition, targetValue, time, mode, 1, 0);
        }

        public static void Tween(this Transform transform, Action onEndCallback, TweenParameter parameter, Vector3 start, Vector3 target, float time, float delay, TweenMode mode = TweenMode.PingPong, int cycles = 1)
        {
            ExtensionsBase.Instance<ITweenAnimation>(StaticType.TweenAnimation).Tween(transform, onEndCallback, parameter, start, target, time, delay, mode, cycles);
        }
    }
}
