/*
 * Window that offers the pending offline earnings in three ways: watching an ad, paying gems, or
 * simply closing, which claims the usual amount. isGetReward records whether the ad or gem path
 * has already handled this visit, and on hide the usual claim runs only when it has not. Price
 * buttons are rebuilt from the slot reference on each show, and the extra block is visible only
 * while the VIP purchase count is zero or less.
 */
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowOfflineEarningMergeGame : Window
    {
        [SerializeField] private string permanentBonusId = "permanentBonuses.offlineEarnings";
        [SerializeField] private string vipPurchaseId = "zalrarel.mergeship.purchases.vip";
        [SerializeField] private TextMeshProUGUI txtMoneyAmount;
        [SerializeField] private RectTransform cntADSButton;
        [SerializeField] private Button btnADS;
        [SerializeField] private RectTransform cntGemButton;
        [SerializeField] private Button btnGem;
        [SerializeField] private Image imgExtra;
        [SerializeField] private TextMeshProUGUI txtExtraText;
        [SerializeField] private RectTransform cntExtraButton;

        private DataSlots dataSlots;
        private DataPermanentBonus dataPermanentBonus;
        private DataPurchase dataPurchase;
        private IUIItem buttonADS;
        private IUIItem buttonGetGem;

        /// <summary>
        /// Reset on every show; it is set by the ad path on success and by the gem path when that
        /// path redirects to the gem shop.
        /// </summary>
        private bool isGetReward = false;
        [SerializeField, SoundMixerSelector(SoundMixer.UI)] private int soundOnExitClick = 12;
        protected override void Awake()
        {
            base.Awake();

            btnADS.onClick.AddListener(TweenADSButton);
            btnGem.onClick.AddListener(TweenGemButton);
        }

        private void TweenADSButton()
        {
            btnADS.transform.TweenScale(OnAdsButtonClick);
        }

        private void OnAdsButtonClick()
        {
            // The ad claim runs after the button's scale tween; on failure a warning is shown and
            // the window stays open.
            if (dataSlots.GetOfflineEarning(Payer, OfflineEarningGettingType.Ads) == false)
            {
                Debug.LogErrorFormat("Can't get ads bonus: {0}", dataSlots.Reference.OffLineEarningAdsPrice.Id);
                Event(Message.ShowWarning, "c_ads_no_video".Translate(), 2);
                return;
            }
            ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundOnExitClick);
            isGetReward = true;
            // isGetReward is set before the page switch so that a later AfterHide skips the usual
            // claim.
            Event(Message.SetPage, Page.Main);
        }

        private void TweenGemButton()
        {
            btnGem.transform.TweenScale(OnGemButtonClick);
        }

        private void OnGemButtonClick()
        {
            if (dataSlots.GetOfflineEarning(Payer, OfflineEarningGettingType.Gems) == false)
            {
                Debug.LogErrorFormat("Can't get gem bonus: {0}", dataSlots.Reference.OffLineEarningGemsPrice.Id);
                // On failure the player is sent to the gem shop, and marking isGetReward keeps
                // AfterHide from claiming the usual amount.
                isGetReward = true;
                ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.GemShop);
                return;
            }
            Close(-1);
        }

        public void OnExitButtonClick()
        {
            // Guards against a hide that happens before any show has cached dataSlots.
            if (dataSlots == null)
            {
                return;
            }

            if (dataSlots.GetOfflineEarning(Payer, OfflineEarningGettingType.Usual) == false)
            {
                Debug.LogError("Can't get usual bonus");
                return;
            }
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            if (dataSlots == null)
            {
                // Slot and purchase data are fetched once and reused on later shows.
                dataSlots = ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots);
            }
            if (dataPurchase == null)
            {
                dataPurchase = ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, vipPurchaseId);
            }
            UpdateInfo(dataSlots);
            isGetReward = false;
        }

        protected override void AfterHide(params object[] parameters)
        {
            base.AfterHide(parameters);

            if (isGetReward == false)
            {
                OnExitButtonClick();
            }
        }

        private void UpdateInfo(DataSlots unit)
        {
            if (this.txtMoneyAmount != null)
            {
                // Shown with a leading plus, e.g. a value of 1500 becomes "+" followed by its
                // ToFormatNumber form.
                this.txtMoneyAmount.text = "+" + unit.GetOfflineEarningValue().ToFormatNumber();
            }

            UpdateButtons();
        }

        private void UpdateButtons()
        {
            // The previous price views are destroyed before the new ones are created, so each
            // container holds a single view.
            if (buttonADS != null)
            {
                buttonADS.DestroySelf();
            }
            buttonADS = ExtensionMethods.Create(UIItemType.ItemPriceViewEarningPink, cntADSButton, dataSlots.Reference.OffLineEarningAdsPrice, Payer);

            if (buttonGetGem != null)
            {
                buttonGetGem.DestroySelf();
            }
            buttonGetGem = ExtensionMethods.Create(UIItemType.ItemPriceViewEarningGreen, cntGemButton, dataSlots.Reference.OffLineEarningGemsPrice, Payer);


            imgExtra.gameObject.SetActive(dataPurchase.Count <= 0);
            txtExtraText.gameObject.SetActive(dataPurchase.Count <= 0);
            cntExtraButton.gameObject.SetActive(dataPurchase.Count <= 0);
        }
    }
}
