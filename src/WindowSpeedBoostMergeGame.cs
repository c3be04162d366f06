/*
 * Shows a timed speed boost with its remaining time and progress, and offers two ways to buy it:
 * watching an ad or paying a price. The boost data and both price views are set up once in Awake.
 * While the window is shown, the display refreshes whenever the data changes and once a second
 * through a coroutine, and AfterHide stops both. A successful purchase queues a single bonus-info
 * page that describes the boost.
 */
using CyreLor.UI;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowSpeedBoostMergeGame : CyreLor.UI.Window
    {
        [SerializeField]
        private Slider timeProgress;
        [SerializeField]
        private Button adsButton;
        [SerializeField]
        private RectTransform priceAdsPlacement;
        [SerializeField]
        private Button priceButton;
        [SerializeField]
        private RectTransform pricePlacement;
        [SerializeField]
        private TextMeshProUGUI textTimer;
        [SerializeField]
        private string bonusId = "timeBonuses.speedboost";

        private DataTimeBonus dataTimeBonus;

        private Coroutine timerRoutine;

        protected override void Awake()
        {
            base.Awake();

            dataTimeBonus = GetData<DataTimeBonus>(ReferenceType.TimeBonuses, bonusId);
            
            adsButton.onClick.AddListener(TweenADSButton);
            priceButton.onClick.AddListener(TweenPriceButton);

            // The price views are made only when the boost data exists, but AfterShow and the
            // click handlers use dataTimeBonus without checking it.
            if(dataTimeBonus != null)
            {
                priceAdsPlacement.Create(UIItemType.ItemPriceViewEarningPink, dataTimeBonus.Reference.AdsPrice);
                pricePlacement.Create(UIItemType.ItemPriceViewEarningGreen, dataTimeBonus.Reference.Price);
            }

        }

        protected override void AfterHide(object[] parameters)
        {
            base.AfterHide(parameters);

            if(dataTimeBonus != null)
            {
                dataTimeBonus.OnChangedItem -= UpdateInfo;
            }

            // Stops the one-second loop and sets the handle to null, so the next AfterShow can
            // start a new one.
            if(timerRoutine != null)
            {
                StopCoroutine(timerRoutine);
                timerRoutine = null;
            }
        }

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            
            dataTimeBonus.OnChangedItem += UpdateInfo;
            UpdateInfo();

            // The null check keeps a second show from starting a second timer loop.
            if (timerRoutine == null)
            {
                timerRoutine = StartCoroutine(TimerUpdate());
            }
        }

        IEnumerator TimerUpdate()
        {
            while (true)
            {
                UpdateInfo();

                yield return new WaitForSeconds(1);
            }
        }

        private void UpdateInfo()
        {
            // A negative remaining time is clamped to 0 before formatting, so an expired boost
            // reads as zero.
            textTimer.text = ((float)System.Math.Max(dataTimeBonus.Left.current, 0)).ToTime();
            timeProgress.value = (float)dataTimeBonus.Left.Percent;
        }

        private void TweenADSButton()
        {
            adsButton.transform.TweenScale(OnAdsButtonClick, TweenMode.PingPong, 1);
        }

        private void OnAdsButtonClick()
        {
            // The second argument is true for the ad path, and AfterBuy is passed as the callback.
            // A false return means no purchase started, so a translated warning is shown with the
            // value 2.
            if (!dataTimeBonus.Buy(ExtensionsBase.Instance<IProfileCommon>(StaticType.ProfileCommon), true, AfterBuy))
            {
                Debug.LogErrorFormat("Can't ads bonus: {0}", dataTimeBonus.ReferenceId);
                Event(Message.ShowWarning, new object[] { "c_ads_no_video".Translate(), 2 });
                return;
            }
        }

        private void AfterBuy(bool result)
        {
            // A failed purchase leaves the event queue unchanged.
            if (!result)
            {
                return;
            }

            // Any bonus-info page already queued is removed first, so only one remains, and it
            // shows the remaining time as of this purchase.
            ExtensionsBase.Instance<IEventsQueue>(StaticType.EventsQueue).RemoveFromQueue(Page.BonusInfo);
            ExtensionsBase.Instance<IEventsQueue>(StaticType.EventsQueue).AddToQueue(
                    StaticType.UI, Message.RequestPage, false, new object[] {
                                        Page.BonusInfo,
                                         new ReferenceRewardUniversal () {
                                            ResourceType = ReferenceType.TimeBonuses,
                                            ResourceId = dataTimeBonus.ReferenceId,
                                            TextRight = dataTimeBonus.Left.current.ToTime()
                                    }
                            });
        }

        private void TweenPriceButton()
        {
            priceButton.transform.TweenScale(OnPriceButtonClick, TweenMode.PingPong, 1);
        }

        private void OnPriceButtonClick()
        {
            // The price path passes no callback, so a successful Buy calls AfterBuy(true)
            // directly; a failed Buy opens the gem shop page.
            if (dataTimeBonus.Buy(ExtensionsBase.Instance<IProfileCommon>(StaticType.ProfileCommon), false, null))
            {
                AfterBuy(true);
            }
            else
            {
                ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.GemShop);
            }
        }
    }
}
