/*
 * Shows a timed offer with its price and a buy button. On show it looks up the purchase by
 * purchaseId, listens for its changes and starts a timer that refreshes the remaining time each
 * second while time is left. Buying starts the purchase and closes the window. Hiding removes the
 * change handler.
 */
using System.Collections;
using System.Collections.Generic;
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowVIP : Window
    {
        [SerializeField]
        string purchaseId = "zalrarel.citygangs.offers.ironman";
        
        [SerializeField]
        TextMeshProUGUI timeLeftText;
        [SerializeField]
        Button buyButton;
        [SerializeField]
        TextMeshProUGUI buttonCaption;
        DataPurchase purchase = null;
        /// <summary>
        /// Holds the running one-second refresh. It is stopped before a new one starts, so only one
        /// refresh coroutine runs at a time.
        /// </summary>
        Coroutine timeUpdate = null;

        protected override void Awake()
        {
            base.Awake();
            buyButton.onClick.AddListener(TweenBuyButton);
        }
        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);

            purchase = ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, purchaseId);
            if(buttonCaption != null)
            {
                buttonCaption.text = purchase.FullPrice;
            }
            // Subscribed on each show and removed in AfterHide. Show and hide must stay paired so
            // the handler is not attached twice.
            if(purchase != null)
            {
                purchase.OnChangedItem += UpdateTimer;
            }
            UpdateTimer();
        }
        /// <summary>
        /// Writes the remaining time and schedules another refresh only while time is above zero.
        /// Once it reaches zero the loop stops, and the text keeps the last value written.
        /// </summary>
        void UpdateTimer()
        {
            double time = 0;
            if(purchase != null)
            {
                time = purchase.SaleLeftTime(this.Payer);
                if(time > 0)
                {
                    timeLeftText.text = time.ToTime();
                    if(timeUpdate != null)
                    {
                        StopCoroutine(timeUpdate);
                    }
                    timeUpdate = StartCoroutine(OnTimeoutUpdate());
                }
            }
        }

        /// <summary>
        /// Waits one second and then calls UpdateTimer, which starts the next wait if time is still
        /// left.
        /// </summary>
        IEnumerator OnTimeoutUpdate()
        {
            yield return new WaitForSeconds(1);
            UpdateTimer();
        }

        private void TweenBuyButton()
        {
            buyButton.transform.TweenScale(buyButtonClick, TweenMode.PingPong, 1);
        }

        /// <summary>
        /// The window closes right after Buy is called, whatever the purchase's outcome.
        /// </summary>
        private void buyButtonClick()
        {
            purchase.Buy();
            Close();
        }

        protected override void AfterHide(object[] parameters)
        {
            base.AfterHide(parameters);
            if(purchase != null)
            {
                purchase.OnChangedItem -= UpdateTimer;
            }
        }
    }
}
