/*
 * Gives the player a limited number of seconds to pay with an ad and continue after dying. Each
 * show restarts a once-per-second countdown from showTime, but only when priceADS is assigned.
 * When the countdown runs out, the window closes and the result page is requested. A successful ad
 * payment instead requests the battle page and sends ToBattle.
 */
using System.Collections;
using TMPro;
using CyreLor;
using CyreLor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    public class WindowDeathContinue : Window
    {
        [SerializeField]
        private Button showADSButton;
        [SerializeField]
        private TextMeshProUGUI timeText;
        [SerializeField]
        private ReferencePriceAds priceADS;

        private int counter;
        private Coroutine wait;

        [Range(1,59)]
        [SerializeField]
        private int showTime = 9;

        private IEnumerator Wait()
        {
            while(true)
            {
                Debug.LogError("Death continue counter before" + counter.ToString());
                yield return new WaitForSeconds(1);
                Debug.LogError("Death continue counter after" + counter.ToString());
                if (timeText != null)
                {
                    // The label updates after each one-second wait and before the decrement. With
                    // showTime 9 it reads 9, 8, ... 1, and the window closes just after showing 1.
                    timeText.text = counter.ToString();
                }
                counter--;
                if (counter < 1)
                {
                    Close();
                    UI.Reaction(Message.RequestPage, Page.Result);
                    break;
                }                
            }
        }

        private void OnTweenADSButton()
        {
            // Each click starts the ad payment once.
            OnADSClick();
        }

        private void OnPayed(bool state)
        {
            // A false result changes nothing here, so the countdown keeps running.
            if (state)
            {
                UI.Reaction(Message.RequestPage, Page.Battle);
                UI.Reaction(Message.ToBattle);
            }
        }

        private void OnADSClick()
        {
            priceADS.Pay(Payer,OnPayed);
        }

        protected override void Awake()
        {
            base.Awake();
            if (showADSButton != null)
            {
                showADSButton.onClick.AddListener(OnTweenADSButton);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();            
        }

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            UpdateData();
        }

        public override void Close(float timeout = -1)
        {
            // Whatever timeout the caller passes, the window closes through the base with -1.
            base.Close(-1);
        }

        private void UpdateData()
        {
            if (priceADS != null)
            {
                // Stopping the earlier loop first keeps a repeated show from running two loops
                // that both decrement counter.
                if (wait != null)
                {
                    StopCoroutine(wait);
                    wait = null;
                }
                counter = showTime;
                wait = StartCoroutine(Wait());
            }
        }

    }
}
