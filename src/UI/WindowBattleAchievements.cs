/*
 * Shows a battle achievement as translated action text and a point bonus. The CanvasGroup fades in
 * over one second, stays for three seconds and fades out over three. A new request restarts the
 * sequence from the beginning.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class WindowBattleAchievements : Window
    {
        [SerializeField]
        private Text action;

        [SerializeField]
        private Text points;

        [SerializeField]
        private CanvasGroup group;

        private Coroutine showRoutine;

        #region Mono
        protected override void Start()
        {
            base.Start();
            // The group stays invisible until the first achievement arrives.
            group.alpha = 0;
        }
        #endregion

        #region ISubscriber
        public override void Reaction(Message message, object[] parameters)
        {
            base.Reaction(message, parameters);
            switch (message)
            {
                case Message.BattleAchieveRequest:
                    {
                        action.text = parameters.Get<string>(0).Translate();
                        // For example, 25 points are shown as "+25".
                        points.text = string.Format("+{0}", parameters.Get<int>(0));
                        // Stops any running fade so that two coroutines never write alpha at once.
                        if (showRoutine != null)
                            StopCoroutine(showRoutine);
                        showRoutine = StartCoroutine(ShowRoutine(1f));
                        break;
                    }
            }
        }

        IEnumerator ShowRoutine(float timer)
        {
            float time = timer;
            while (timer > 0)
            {
                timer -= Time.deltaTime;
                // Fade in: one second with 0.25 s left gives an alpha of 1 - 0.25 / 1 = 0.75.
                group.alpha = 1f - (timer / time);
                yield return null;
            }
            yield return new WaitForSeconds(3f);
            timer = 3;
            time = 3;
            while (timer > 0)
            {
                timer -= Time.deltaTime;
                // Fade out: alpha falls in step with the time left, for example 1.5 of 3 seconds
                // gives 0.5.
                group.alpha = timer / time;
                yield return null;
            }
        }
        #endregion
    }
}
