/*
 * Starts its configured scale, position and color tweens and re-broadcasts their end notifications
 * as its own OnEndTween. OnEnable optionally starts the tweens and subscribes to them. OnDisable
 * unsubscribes and stops each one, so the subscriptions stay paired with the enable cycle.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    public class TweenBehaviour : MonoBehaviour
    {
        [SerializeField] private TweenScale tweenScale;
        [SerializeField] private TweenPosition tweenPosition;
        [SerializeField] private TweenColor tweenColor;
        [SerializeField] private bool tweenOnStart = true;

        public Action OnEndTween { get; set; }

        private void OnEnable()
        {
            // Starting before subscribing still catches the first callback, because the coroutines
            // yield at least one frame before calling back.
            if (tweenOnStart)
            {
                Tween();
            }

            if (tweenScale != null)
            {
                tweenScale.OnEndTween += OnEndTweenMethod;
            }

            if (tweenPosition != null)
            {
                tweenPosition.OnEndTween += OnEndTweenMethod;
            }

            if (tweenColor != null)
            {
                tweenColor.OnEndTween += OnEndTweenMethod;
            }
        }

        private void OnDisable()
        {
            if (tweenScale != null)
            {
                tweenScale.OnEndTween -= OnEndTweenMethod;
                // Stopping drops any callbacks still pending, so a disabled object does not report
                // an end later.
                tweenScale.Stop();
            }

            if (tweenPosition != null)
            {
                tweenPosition.OnEndTween -= OnEndTweenMethod;
                tweenPosition.Stop();
            }

            if (tweenColor != null)
            {
                tweenColor.OnEndTween -= OnEndTweenMethod;
                tweenColor.Stop();
            }
        }

        public void Tween()
        {
            // Start runs first for any assigned tween. The error is logged only when Start refused
            // while Use is on, so tweens that are switched off stay silent. For example,
            // tweenScale with Use on but no transform logs here.
            if (tweenScale != null && !tweenScale.Start() && tweenScale.Use)
            {
                Debug.LogErrorFormat(this, "'{0}' can't start tweenScale", name);
            }

            if (tweenPosition != null && !tweenPosition.Start() && tweenPosition.Use)
            {
                Debug.LogErrorFormat(this, "'{0}' can't start tweenPosition", name);
            }

            if (tweenColor != null && !tweenColor.Start() && tweenColor.Use)
            {
                Debug.LogErrorFormat(this, "'{0}' can't start tweenColor", name);
            }
        }

        /// <summary>
        /// Fires once per cycle of each running tween, so with two active tweens, listeners are
        /// called for both.
        /// </summary>
        private void OnEndTweenMethod()
        {
            if (OnEndTween != null)
            {
                OnEndTween();
            }
        }
    }
}
