/*
 * Shows a purchase offer with its icon and cost label, and a countdown that closes the window when
 * it runs out. AfterShow takes the purchase from parameter 0 and an optional return page from
 * parameter 1. UpdateData then fills the view and restarts the Wait coroutine from timeCount. Wait
 * shows the remaining seconds and waits one second per step. When the count reaches zero it closes
 * the window and sends SetPage with pageOnClose.
 */
using CyreLor.UI;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    public class WindowSpecialOffer : Window
    {
        [SerializeField] private Button buyOfferButton;
        [SerializeField] private TextMeshProUGUI rewardCostAmountText;
        [SerializeField] private TextMeshProUGUI timeText;
        [SerializeField] private Image rewardIcon;

        /// <summary>
        /// Countdown length in seconds, limited to 1 through 59 in the Inspector.
        /// </summary>
        [Range(1, 59)]
        [SerializeField] int timeCount = 9;


        DataPurchase purchase;

        int counter;
        Coroutine wait;

        IEnumerator Wait()
        {
            while (true)
            {

                if (timeText != null) { timeText.text = counter.ToString(); }
                yield return new WaitForSeconds(1f);
                


                counter -= 1;

                // With timeCount 9 the text shows 9 down to 1, and about nine seconds after
                // showing, the count reaches 0 and the window closes.
                if (counter < 1)
                {

                    Close();
                    Event(Message.SetPage, pageOnClose);
                 

                }


            }
        }

        /// <summary>
        /// Runs OnTweenBuy, so buying starts from the click that ran this.
        /// </summary>
        void OnTweenBuyButton() { OnTweenBuy(); }
        void OnTweenBuy() { buyOfferButton.transform.TweenScale(OnBuyClick); }
        void OnBuyClick()
        {
            purchase.Buy();
        }


        protected override void Awake()
        {
            base.Awake();

            if (buyOfferButton != null) { buyOfferButton.onClick.AddListener(OnTweenBuyButton); }

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            purchase = parameters.Get<DataPurchase>(0);

            var page = parameters.Get<Page>(1);
            // Page.None leaves pageOnClose unchanged, so callers can keep the default return page.
            if (page != Page.None) { pageOnClose = page; }

            UpdateData();
        }

        void UpdateData()
        {
            if (purchase != null)
            {

                if (rewardIcon != null)
                {
                    var sprite = this.ResourcesLoader.Load<Sprite>(purchase.Reference.Icon);
                    // If the sprite fails to load, the Image keeps the sprite it already had.
                    if (sprite != null) { rewardIcon.sprite = sprite;  }
                }

                if (rewardCostAmountText != null) {rewardCostAmountText.text = purchase.Reference.CostLabel; }

                // Stopping the running countdown first keeps a repeated show from running two
                // coroutines on the same counter.
                if (wait != null) { StopCoroutine(wait); wait = null; }
                counter = timeCount;
                wait = StartCoroutine(Wait());


            }
        }
    }
}
