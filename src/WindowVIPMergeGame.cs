/*
 * Presents a VIP purchase, read from the purchase references by purchaseId on each show. The
 * window shows three permanent gift items, three reward price views, the price label on the buy
 * button and a terms line. Clicking the button plays a ping-pong scale tween whose callback raises
 * ItemShopBuy for the purchase id and then closes the window.
 */
using CyreLor;
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowVIPMergeGame : Window
    {
        #region Inspector

        /// <summary>
        /// Id looked up in ReferenceType.Purchases each time the window is shown; it can be changed
        /// in the inspector.
        /// </summary>
        [SerializeField] private string purchaseId = "mergeship.purchases.vip";

        [SerializeField] private RectTransform ctrLeftGiftPlacer;
        [SerializeField] private RectTransform ctrMiddleGiftPlacer;
        [SerializeField] private RectTransform ctrRightGiftPlacer;

        [Space] [SerializeField] private RectTransform ctrGoldPricePlacer;
        [SerializeField] private RectTransform ctrADSPricePlacer;
        [SerializeField] private RectTransform ctrGemPricePlacer;

        [Space] [SerializeField] private Button btnGetFree;
        [SerializeField] private TextMeshProUGUI btnGetFreeText;

        [Space] [SerializeField] private TextMeshProUGUI termsTextPlacer;

        #endregion
    
        #region Private fields
    
        private ReferencePurchase purchase;

        private IUIItem itemLeftSpecialBonus;
        private IUIItem itemMiddleSpecialBonus;
        private IUIItem itemRightSpecialBonus;

        private IUIItem itemGoldBonus;

        private IUIItem itemADSFreeBonus;

        private IUIItem itemGemBonus;

        #endregion

        #region Unity callbacks

        protected override void Awake()
        {
            base.Awake();

            if (btnGetFree != null)
            {
                // Wired once in Awake; the click starts the tween, which receives the buy handler
                // as its callback.
                btnGetFree.onClick.AddListener(TweenMethod);
            }

        }

        #endregion

        #region WindowBase overrides

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);

            purchase = ExtensionsBase.GetRef<ReferencePurchase>(ReferenceType.Purchases, purchaseId);

            UpdateData();
        }

        #endregion

        #region Private methods

        private void UpdateData()
        {
            // Gift slots are filled only when at least three permanent bonuses exist; items beyond
            // the third are not shown, and with fewer than three none are.
            if (purchase.PermanentBonuses.Items.Count >= 3)
            {
                if (ctrLeftGiftPlacer != null)
                {
                    // A direct cast: an entry that is not a ReferenceRewardUniversal throws
                    // InvalidCastException.
                    var bonus = (ReferenceRewardUniversal) purchase.PermanentBonuses.Items[0];

                    itemLeftSpecialBonus =
                        UIItemType.ItemSpecialGift.Create(ctrLeftGiftPlacer, bonus);
                }

                if (ctrMiddleGiftPlacer != null)
                {
                    var bonus = (ReferenceRewardUniversal) purchase.PermanentBonuses.Items[1];

                    itemMiddleSpecialBonus =
                        UIItemType.ItemSpecialGift.Create(ctrMiddleGiftPlacer, bonus);
                }

                if (ctrRightGiftPlacer != null)
                {
                    var bonus = (ReferenceRewardUniversal) purchase.PermanentBonuses.Items[2];

                    itemRightSpecialBonus =
                        UIItemType.ItemSpecialGift.Create(ctrRightGiftPlacer, bonus);
                }
            }

            // The same rule applies to rewards: index 0 goes to gold, 1 to the ads-free slot and 2
            // to gems, and each slot is skipped if its placer is unassigned.
            if (purchase.Rewards.Items.Count >= 3)
            {
                if (ctrGoldPricePlacer != null)
                {
                    itemGoldBonus =
                        UIItemType.ItemPriceView.Create(ctrGoldPricePlacer, purchase.Rewards.Items[0]);
                }

                if (ctrADSPricePlacer != null)
                {
                    itemADSFreeBonus =
                        UIItemType.ItemPriceView.Create(ctrADSPricePlacer, purchase.Rewards.Items[1]);
                }

                if (ctrGemPricePlacer != null)
                {
                    itemGemBonus =
                        UIItemType.ItemPriceView.Create(ctrGemPricePlacer, purchase.Rewards.Items[2]);
                }
            }

            if (btnGetFreeText != null)
            {
                // The button shows the purchase's FullPrice text, translated, not the Price value
                // used in the terms.
                btnGetFreeText.text = purchase.Data.FullPrice.Translate();
            }

            if (termsTextPlacer != null)
            {
                // The translated Bonus text is a format string: {0} receives the price and {1} a
                // store account name, with the Android label on Android and the other label on
                // every other platform.
                termsTextPlacer.text = string.Format(purchase.Bonus.Translate(), purchase.Data.Price, 
                    Application.platform == RuntimePlatform.Android ? "Google Play" : "ITunes Account");
            }
        }

        private void TweenMethod()
        {
            btnGetFree.transform.TweenScale(OnBuyClick, TweenMode.PingPong, 1);
        }

        private void OnBuyClick()
        {
            // Close follows the event directly, without waiting for any reply.
            Event(Message.ItemShopBuy, ReferenceType.Purchases, purchase.Id);
            Close(-1f);
        }

        #endregion
    }

}
