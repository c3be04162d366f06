/*
 * Shows the current combo value and keeps the window up for showTime seconds after the last show.
 * Each one-second Wait tick decrements counter and, while time remains, calls UpdateData, which
 * rewrites the text and starts the next tick. AfterShow resets counter, so a new combo restarts
 * the full period.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using CyreLor;
using CyreLor.UI;

namespace CyreLor.HERO
{
    public class PanelCombo : Window
    {
        [SerializeField]
        private TextMeshProUGUI comboValueText;
        private int counter;
        private int comboValue;
        private Coroutine wait;
        [Range(1,59)]
        [SerializeField]
        private int showTime = 9;

        private IEnumerator Wait()
        {
            yield return new WaitForSeconds(1);
            counter--;
            // With showTime 9, the ninth tick brings counter to 0 and closes the window about nine
            // seconds after showing.
            if (counter < 1)
            {
                Close(-1);
            }
            else
            {
                UpdateData();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();            
        }
        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            comboValue = parameters.Get<int>(0);
            counter = showTime;
            UpdateData();
        }
        

        private void UpdateData()
        {
            if (comboValueText != null)
            {
                comboValueText.text = comboValue.ToString();
            }
            if (wait != null)
            {
                StopCoroutine(wait);
                wait = null;
            }
            wait = StartCoroutine(Wait());
        }

    }
}
