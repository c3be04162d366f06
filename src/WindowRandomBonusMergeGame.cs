/*
 * Random bonus offer window that shows the bonus icon, title, info text and two prices: one paid
 * by watching an ad and one paid directly. A successful purchase queues the bonus info page and
 * hides this window. A failed direct purchase closes the window and opens the gem shop, passing
 * the random bonus page along.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CyreLor.UI;

namespace CyreLor
{
    public class WindowRandomBonusMergeGame : Window
    {
        [SerializeField] private Button buttonExit;
        [SerializeField] private Image icon;
        [SerializeField] private Button adsButton;
        [SerializeField] private RectTransform priceAdsPlacement;
        [SerializeField] private Button priceButton;
        [SerializeField] private RectTransform pricePlacement;
        [SerializeField] private TextMeshProUGUI textInfo;
        [SerializeField] private TextMeshProUGUI textTitle;

        private DataRandomBonus dataRandomBonus = null;
        private ReferenceRandomBonus referenceRandomBonus = null;

        private Coroutine timerRoutine = null;
        private List<IUIItem> prices = null;

        protected override void Awake()
        {
            base.Awake();

            adsButton.onClick.AddListener(OnAdsButtonClick);
            priceButton.onClick.AddListener(OnPriceButtonClick);
        }


        protected override void AfterHide(params object[] parameters)
        {
            base.AfterHide(parameters);
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            // When the bool read from the parameters is true, the previously stored bonus is kept
            // and UpdateInfo redraws the same offer; otherwise the bonus data comes from the
            // parameters.
            var isNeedSkip = parameters.Get<bool>(0);
            if (!isNeedSkip)
            {
                dataRandomBonus = parameters.Get<DataRandomBonus>(0);
                referenceRandomBonus = dataRandomBonus.Reference;
            }

            UpdateInfo();
        }

        private void UpdateInfo()
        {
            // The old price views are destroyed and the list is reused, so each show leaves
            // exactly two.
            if (prices != null)
            {
                foreach (var price in prices)
                {
                    price.DestroySelf();
                }
                prices.Clear();
            }
            else
            {
                prices = new List<IUIItem>();
            }

            prices.Add(ExtensionMethods.Create(UIItemType.ItemPriceViewEarningPink, priceAdsPlacement, referenceRandomBonus.AdsPrice));
            prices.Add(ExtensionMethods.Create(UIItemType.ItemPriceViewEarningGreen, pricePlacement, referenceRandomBonus.Price));
            icon.sprite = ResourcesLoader.Load<Sprite>(referenceRandomBonus.Icon);
            textInfo.text = referenceRandomBonus.Info.Translate();
            textTitle.text = referenceRandomBonus.Title.Translate();
        }

        private void OnAdsButtonClick()
        {
            // The ad purchase reports its outcome through AfterBuy; a false return here shows the
            // no-video warning instead.
            if (dataRandomBonus.Buy(Payer, true, AfterBuy) == false)
            {
                Debug.LogErrorFormat("Can't ads bonus: {0}", dataRandomBonus.Id);
                Event(Message.ShowWarning, "c_ads_no_video".Translate(), 2);
                return;
            }
        }

        private void AfterBuy(bool result)
        {
            if (result)
            {
                // The reward description points at this bonus by resource type and reference id,
                // and uses its Info text for both text sides.
                ReferenceRewardUniversal reference = new ReferenceRewardUniversal()
                {
                    ResourceType = ReferenceType.RandomBonuses,
                    ResourceId = dataRandomBonus.ReferenceId,
                    TextRight = dataRandomBonus.Reference.Info,
                    TextLeft = dataRandomBonus.Reference.Info
                };
                // The info page is queued through the events queue rather than opened directly,
                // and this window then hides itself.
                ExtensionsBase.Instance<IEventsQueue>(StaticType.EventsQueue).AddToQueue(StaticType.UI, Message.RequestPage, false, Page.BonusInfo, reference);
                Show(false);
            }
        }

        private void OnPriceButtonClick()
        {
            // The direct purchase passes no callback, so on success AfterBuy is called by hand
            // with true.
            if (dataRandomBonus.Buy(Payer, false, null) == false)
            {
                Close(-1);
                ExtensionsBase.Instance(StaticType.UI).Reaction(Message.SetPage, Page.GemShop, Page.RandomBonus);
                return;
            }
            AfterBuy(true);
        }
    }
}
