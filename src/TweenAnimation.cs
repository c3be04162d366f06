/*
 * Runs at most one position, rotation or scale tween per Transform as a coroutine on this
 * behaviour, keyed in the coroutines dictionary. Tween picks the coroutine and records it. The
 * coroutine interpolates linearly each frame, calls the caller's callback after every cycle, and
 * finally calls OnEnd, which frees the slot. Stop cancels a tween and frees the slot early. A
 * Tween call for a transform whose slot is still taken is ignored, so Stop or completion must come
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class TweenAnimation : StaticBehaviour, ITweenAnimation
    {
        public override StaticType StaticType => StaticType.TweenAnimation;

        /// <summary>
        /// Holds one running coroutine per transform. An entry exists from Tween until OnEnd or
        /// Stop, and its presence is what blocks a second tween on the same transform.
        /// </summary>
        private Dictionary<Transform, Coroutine> coroutines = new Dictionary<Transform, Coroutine>();

        /// <summary>
        /// Parameter values other than Scale, Position and EulerAngles fall out of the switch and
        /// start nothing, with no callback. Zero cycles becomes one. Negative counts are kept, and
        /// because the coroutine counts down and only stops at exactly zero, they run until
        /// stopped.
        /// </summary>
        public void Tween(Transform transform, Action onEndCallback, TweenParameter parameter, Vector3 start, Vector3 target, float time, float delay, TweenMode mode, int cycles)
        {
            // A busy transform makes this call a no-op, so neither callback of this call ever
            // runs.
            if (coroutines.ContainsKey(transform))
            {
                return;
            }
            switch (parameter)
            {
                case TweenParameter.Scale:
                case TweenParameter.Position:
                case TweenParameter.EulerAngles:
                    if (cycles == 0)
                    {
                        cycles = 1;
                    }
                    // Scale selects the scale coroutine; Position and EulerAngles share
                    // TweenVectorCoroutine, which writes the local position or the local angles.
                    var stateMachine = (parameter == TweenParameter.Scale) ? TweenScaleCoroutine(transform, start, target, time, delay, mode, cycles, OnEnd, onEndCallback)
                        : (parameter == TweenParameter.EulerAngles) ? TweenVectorCoroutine(transform, value => transform.localEulerAngles = value, start, target, time, delay, mode, cycles, OnEnd, onEndCallback)
                        : TweenVectorCoroutine(transform, value => transform.localPosition = value, start, target, time, delay, mode, cycles, OnEnd, onEndCallback);

                    // StartCoroutine runs the coroutine up to its first yield before returning.
                    // Every path yields at least once before any callback, so the entry is stored
                    // before OnEnd can remove it.
                    coroutines[transform] = StartCoroutine(stateMachine);
                    break;
            }
        }

        /// <summary>
        /// Passed to each coroutine as its final callback. Removing the entry lets a new Tween on
        /// this transform start.
        /// </summary>
        private void OnEnd(Transform transform)
        {
            coroutines.Remove(transform);
        }

        /// <summary>
        /// Each cycle waits out the delay (no wait when it is zero or negative), then moves
        /// localScale from startValue toward target over timer seconds. The last step is clamped so
        /// it lands exactly on target. For example, timer 0.5 with 0.2 s frames gives percent 0.4,
        /// 0.8, then 1.0.
        /// </summary>
        private IEnumerator TweenScaleCoroutine(Transform transform, Vector3 startValue, Vector3 target, float timer, float delay, TweenMode mode, int cycles, Action<Transform> onEnd, Action onEndCallback)
        {
            // Read up front so the error log can still name the object after the transform is
            // destroyed.
            var name = transform.name;
            while (cycles != 0)
            {
                var del = delay;
                while (del > 0)
                {
                    del -= Time.deltaTime;
                    yield return null;
                }

                float time = 0;

                var value = startValue;
                Vector3 delta = target - value;
                while (time < timer)
                {
                    time += Time.deltaTime;

                    if (time > timer)
                    {
                        time = timer;
                    }

                    float percent = time / timer;
                    value = startValue + delta * percent;
                    // A destroyed transform ends the coroutine here, without calling onEndCallback
                    // or onEnd.
                    if (transform == null)
                    {
                        Debug.LogErrorFormat("{0} transform is null! ", name);
                        yield break;
                    }
                    transform.localScale = value;
                    yield return null;

                }


                // Needed for a zero or negative timer, where the loop body never runs and nothing
                // else writes the target.
                transform.localScale = target;

                yield return null;
                // Only Cycle adds a return leg. It is a one-cycle OneWay tween from the current
                // scale back to startValue, with no delay and no callbacks, and it is awaited
                // before the cycle counts down. Every other mode is a single forward leg here.
                if (mode == TweenMode.Cycle)
                {
                    yield return StartCoroutine(TweenScaleCoroutine(transform, transform.localScale,
                        startValue, timer, 0, TweenMode.OneWay, 1, null, null));
                }

                cycles--;

                // onEndCallback fires once per cycle, after the return leg in Cycle mode, not only
                // at the very end.
                if (onEndCallback != null)
                {
                    onEndCallback();
                }

            }

            // Runs once, after the last cycle. The nested return legs pass null here, so they
            // never touch the dictionary.
            if (onEnd != null)
            {
                onEnd(transform);
            }
        }

        /// <summary>
        /// A null transform, or one with no recorded tween, is ignored. A stopped tween runs none
        /// of its callbacks.
        /// </summary>
        public void Stop(Transform transform)
        {
            if (transform == null)
            {
                return;
            }
            Coroutine coroutine = null;
            if (coroutines.TryGetValue(transform, out coroutine))
            {
                StopCoroutine(coroutine);
                coroutines.Remove(transform);
            }
        }
        
        /// <summary>
        /// Uses the same cycles, delay and clamped linear steps as the scale coroutine, but writes
        /// through apply, so Tween decides whether localPosition or localEulerAngles receives the
        /// value. Euler angles are interpolated per component, so going from 350 to 10 passes
        /// through 180 rather than across 0.
        /// </summary>
        private IEnumerator TweenVectorCoroutine(Transform transform, Action<Vector3> apply, Vector3 startValue, Vector3 target, float timer, float delay, TweenMode mode, int cycles, Action<Transform> onEnd, Action onEndCallback)
        {
            while (cycles != 0)
            {
                float time = 0;
                var value = startValue;
                Vector3 delta = target - value;

                var name = transform.name;
                var del = delay;
                while (del > 0)
                {
                    del -= Time.deltaTime;
                    yield return null;
                }

                while (time < timer)
                {
                    time += Time.deltaTime;

                    if (time > timer)
                    {
                        time = timer;
                    }

                    float percent = time / timer;
                    value = startValue + delta * percent;

                    if (transform == null)
                    {
                        Debug.LogError(name + " is NULL");
                    }

                    apply(value);
                    yield return null;

                }

                apply(target);
                yield return null;
                if (mode == TweenMode.Cycle)
                {
                    // The return leg starts from target rather than from the current value and
                    // goes back to startValue.
                    yield return StartCoroutine(TweenVectorCoroutine(transform, apply, target,
                        startValue, timer, 0, TweenMode.OneWay, 1, null, null));
                }

                cycles--;

                if (onEndCallback != null)
                {
                    onEndCallback();
                }

            }

            if (onEnd != null)
            {
                onEnd(transform);
            }
        }
        

       
    }
}
