/*
 * Profile window with stats, glory and settings tabs chosen by toggles. Awake fetches every data
 * object once and connects the copy-id and remove-ads buttons. AfterShow subscribes to the gold,
 * slot and permanent-bonus change events, selects a starting toggle and fills the current tab
 * through UpdateTab; AfterHide and OnDestroy remove the same subscriptions. The stats tab rebuilds
 * its gold views on each change, the glory tab builds its award icons once per window instance,
 * and the settings tab shows the version, the player id and the purchase state.
 */
namespace CyreLor
{
    using System;
    using System.Collections.Generic;
    using UI;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class WindowCareerMergeGame: Window
    {
        #region Subclasses

        private enum CareerTabType
        {
            Stats, Glory, Settings
        }
        #endregion

        #region Variables
        /// <summary>
        /// UpdatePermanentBonuses looks these ids up one by one. Each id yields one icon under
        /// ctrEquipmentsIcons, in this order.
        /// </summary>
        [SerializeField] private string[] permanentBonusesIds = new []
        {
            "permanentBonuses.trackEarning",
            "permanentBonuses.unitsDiscount"
        };

        [SerializeField, Space] private string dataTopId = "tops.earnings";
        [SerializeField] private string dataUserNameStringId = "strings.login";
        [SerializeField] private string dataUserIdRefId = "strings.playerId";
        [SerializeField] private string dataQuestRewardsId = "quests.rating001";
        [SerializeField] private string dataBoolRateUsId = "bools.rateUs";
        [SerializeField] private string dataBoolFacebookId = "bools.facebook.signin";
        [SerializeField] private string purchaseADSFreeId = "azurgames.mergeship.purchases.adsremove";

        [SerializeField, Space] private Toggle statsToggle = null;
        [SerializeField] private Toggle gloryToggle = null;
        [SerializeField] private Toggle settingsToggle = null;

        [SerializeField, Space] private RectTransform ctrStatsElements = null;
        [SerializeField] private TextMeshProUGUI txtUserLevel = null;
        [SerializeField] private TextMeshProUGUI txtUserName = null;
        [SerializeField] private TextMeshProUGUI txtUserRankLevel = null;
        [SerializeField] private RectTransform rankInformer = null;
        [SerializeField] private RectTransform ctrEquipmentsIcons = null;
        [SerializeField] private RectTransform ctrParamGoldCountView = null;
        [SerializeField] private RectTransform ctrParamGoldEarningView = null;

        [SerializeField, Space] private RectTransform ctrGloryElements = null;
        [SerializeField] private TextMeshProUGUI txtCollectedAmounts = null;
        [SerializeField] private RectTransform ctrFirstLevelAwards = null;
        [SerializeField] private RectTransform ctrSecondLevelAwards = null;
        [SerializeField] private RectTransform ctrThirdLevelAwards = null;
        [SerializeField] private RectTransform ctrMainAward = null;

        [SerializeField, Space] private RectTransform ctrSettingsElements = null;
        [SerializeField] private RectTransform ctrTogglesElements = null;
        [SerializeField] private TextMeshProUGUI txtContactsUserName = null;
        [SerializeField] private Button userIdCopyButton = null;
        [SerializeField] private RectTransform ctrFeedbackButtons = null;
        [SerializeField] private Button buttonRateUs = null;
        [Space][SerializeField] private Button removeADSButton = null;
        [SerializeField] private RectTransform removeADSplace = null;

        [Space][SerializeField] private TextMeshProUGUI txtAppVersion = null;
        [SerializeField] private TextMeshProUGUI adsRemovePrice = null;

        /// <summary>
        /// A negative value turns off the click sound in OnSoundByClick.
        /// </summary>
        [SerializeField, SoundMixerSelector(SoundMixer.UI)] private int soundOnButtonClick = 12;

        DataResource dataGold;
        DataSlots dataSlots;
        DataString dataString; // username
        DataString dataStringUserId;
        DataBool dataBoolRateUs;
        DataBool dataBoolFacebook;
        DataQuest dataQuestRewards;
        DataPurchase dataPurchaseADSFree;
        DataTop dataTop;

        DataPermanentBonuses dataPermanentBonuses;

        /// <summary>
        /// These hold the current gold views so each update can destroy the previous view before
        /// creating its replacement, leaving one view per placer.
        /// </summary>
        IUIItem goldCountItemView;
        IUIItem goldDeltaItemView;

        List<IUIItem> permanentBonuses;
        /// <summary>
        /// This stays null until the glory tab is first built. After that UpdateGloryTab does
        /// nothing, so award icons are not rebuilt while this window exists.
        /// </summary>
        List<IUIItem> questRewardsItems;
        #endregion

        #region ButtonLogic

        /// <summary>
        /// OnCopyIdButtonClick is passed as the callback to TweenScale, so the copy happens when
        /// that tween invokes it.
        /// </summary>
        private void TweenCopyIdButton()
        {
            TweenExtensions.TweenScale(userIdCopyButton.transform, OnCopyIdButtonClick);
        }
        private void OnCopyIdButtonClick()
        {
            // Copies the raw id, without the leading space added to the settings label.
            GUIUtility.systemCopyBuffer = dataStringUserId.Value;
        }

        /// <summary>
        /// The settings tab is refreshed right after the tween starts. OnRemoveADS itself runs as
        /// the tween's callback.
        /// </summary>
        private void TweenADSButton()
        {
            TweenExtensions.TweenScale(removeADSButton.transform, OnRemoveADS);
            UpdateSettingsTab();
        }

        /// <summary>
        /// Without purchase data the button does nothing.
        /// </summary>
        private void OnRemoveADS()
        {
            if(dataPurchaseADSFree != null)
                dataPurchaseADSFree.Buy();
        }

        public void OnSoundByClick()
        {
            if(soundOnButtonClick >= 0)
                ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundOnButtonClick);
        }
        #endregion

        #region Base Class Realization

        /// <summary>
        /// The tab update methods use dataGold, dataSlots, dataTop, dataString, dataStringUserId,
        /// dataQuestRewards and dataPurchaseADSFree without null checks, so those lookups must
        /// succeed before any tab is shown.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // data init
            dataPermanentBonuses = ExtensionsBase.GetDatas<DataPermanentBonuses>(ReferenceType.PermatentBonuses);
            dataQuestRewards = ExtensionsBase.GetData<DataQuest>(ReferenceType.Quests, dataQuestRewardsId);
            dataStringUserId = ExtensionsBase.GetData<DataString>(ReferenceType.Strings, dataUserIdRefId);
            dataString = ExtensionsBase.GetData<DataString>(ReferenceType.Strings, dataUserNameStringId);
            dataBoolRateUs = ExtensionsBase.GetData<DataBool>(ReferenceType.Bools, dataBoolRateUsId);
            dataBoolFacebook = ExtensionsBase.GetData<DataBool>(ReferenceType.Bools, dataBoolFacebookId);
            dataGold = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.gold");
            dataSlots = ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots);
            dataTop = ExtensionsBase.GetData<DataTop>(ReferenceType.Tops, dataTopId);
            dataPurchaseADSFree = ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, purchaseADSFreeId);

            // buttons init
            if(removeADSButton != null)
                removeADSButton.onClick.AddListener(this.TweenADSButton);

            if(userIdCopyButton != null)
                userIdCopyButton.onClick.AddListener(TweenCopyIdButton);
        }
        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);

            // AfterHide removes each subscription made here, so every show's handlers are taken
            // off again on hide.
            if(dataPermanentBonuses != null)
                dataPermanentBonuses.OnChangedCollection += UpdatePermanentBonuses;

            if(dataGold != null)
            {
                dataGold.OnChangedItem += this.UpdateGold;
                // Called directly so the view shows the current value without waiting for a change
                // event.
                this.UpdateGold();
            }

            if(dataSlots != null)
            {
                dataSlots.OnChangedCollection += this.UpdateSlots;
                this.UpdateSlots();
            }

            // A first parameter of 2 calls Select on the settings toggle, and any other value
            // calls it on the stats toggle. UpdateTab then picks the tab from the toggles' isOn
            // states.
            var parameter = parameters.Get<int>(0);
            if(parameter == 2)
            {
                settingsToggle.Select();
            }
            else
            {
                statsToggle.Select();
            }

            UpdateTab();
        }

        /// <summary>
        /// Returns the created view so callers can destroy it on the next update.
        /// </summary>
        private IUIItem CreateParameterView(RectTransform placer, string caption, string value, string iconPath)
        {
            var param = UIItemType.ItemParamView.Create(placer, caption, value, iconPath);
            return param;
        }

        private void UpdateGold()
        {
            if(goldCountItemView != null)
                goldCountItemView.DestroySelf();

            // On each change event the old view is destroyed and a new one is created with the
            // formatted current Value and the gold resource icon.
            goldCountItemView = CreateParameterView(ctrParamGoldCountView, "c_gold_count".Translate(), dataGold.Value.ToFormatNumber(), dataGold.Reference.Icon);
        }

        private void UpdateSlots()
        {
            if(goldDeltaItemView != null)
                goldDeltaItemView.DestroySelf();

            // Shows the slots' per-second earning with the gold icon, so this method also needs
            // dataGold.
            goldDeltaItemView = CreateParameterView(ctrParamGoldEarningView, "c_earnng_pc", dataSlots.EarningInSecond.ToFormatNumber(), dataGold.Reference.Icon);
        }

        private void UpdatePermanentBonuses()
        {
            if(dataPermanentBonuses != null)
            {
                // Views are built only when the list is null or empty. Later collection changes
                // leave the existing icons in place, so the content is not rebuilt.
                if(permanentBonuses == null || permanentBonuses.Count == 0)
                {
                    permanentBonuses = new List<IUIItem>();
                    foreach (var id in permanentBonusesIds)
                    {
                        permanentBonuses.Add(CreateOtherView(ExtensionsBase.GetData<DataPermanentBonus>(ReferenceType.PermatentBonuses, id)));
                    }
                }
            }
        }

        IUIItem CreateButtonToShop()
        {
            var item = UIItemType.ItemEquipmentIcon.Create(ctrEquipmentsIcons);

            return item;
        }

        IUIItem CreateOtherView(DataPermanentBonus bonus)
        {
            var item = UIItemType.ItemEquipmentIcon.Create(ctrEquipmentsIcons, bonus);
            return item;
        }

        /// <summary>
        /// Removing a handler that was never subscribed does nothing for a standard C# event, so
        /// repeating AfterHide's unsubscriptions here also covers a window destroyed while shown.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if(dataPermanentBonuses != null)
                dataPermanentBonuses.OnChangedCollection -= UpdatePermanentBonuses;

            if(dataGold != null)
                dataGold.OnChangedItem -= this.UpdateGold;

            if(dataSlots != null)
                dataSlots.OnChangedCollection -= this.UpdateSlots;
        }

        private void UpdateStatusTab()
        {
            this.UpdateGold();
            this.UpdateSlots();
            this.UpdatePermanentBonuses();

            // The displayed rank is Place + 1, so Place 0 prints 1. The informer shows only when
            // Entered is true and Place + 1 > 0, so a Place of -1 hides it.
            txtUserRankLevel.text = (dataTop.Place + 1).ToFormatNumber();
            rankInformer.gameObject.SetActive(dataTop.Entered && dataTop.Place +1 > 0);
            // The level comes from the shared rank system, not from the top data.
            txtUserLevel.text = ExtensionsBase.Instance<IRankSystem>(StaticType.RankSystem).Current.Level + " " + "label_level".Translate();
            txtUserName.text = dataString.Value;
        }

        private void UpdateSettingsTab()
        {
            txtAppVersion.text = " " + ExtensionsBase.Instance<IDevelopmentInfo>(StaticType.DevelopmentInfo).Version;
            txtContactsUserName.text = " " + dataStringUserId.Value;
            if(dataBoolRateUs != null && dataBoolRateUs != null)
                buttonRateUs.gameObject.SetActive(!dataBoolRateUs.Value);
            // The feedback group follows the rate button's activeSelf, so this line must come
            // after the line above. It hides the group once dataBoolRateUs is true.
            ctrFeedbackButtons.gameObject.SetActive(buttonRateUs.gameObject.activeSelf);
            // The remove-ads area stays visible only while the purchase Count is zero or less.
            removeADSplace.gameObject.SetActive(dataPurchaseADSFree.Count <= 0);

            if(adsRemovePrice != null)
            {
                adsRemovePrice.text = dataPurchaseADSFree.FullPrice;
            }
        }

        private void UpdateGloryTab()
        {
            if(questRewardsItems == null)
            {
                RectTransform placer;
                int counter =0;

                questRewardsItems = new List<IUIItem>();
                if(txtCollectedAmounts != null)
                    txtCollectedAmounts.text = "c_collected".Translate() + " " + dataQuestRewards.CurrentGrade.Level + "/" + dataQuestRewards.Reference.Grades.Items.Count;

                foreach (var reward in dataQuestRewards.Reference.Grades.ItemsSorted)
                {
                    // Sorted grades fill rows of three by integer division. Counters 0–2 go to the
                    // first row, 3–5 to the second and 6–8 to the third, and every later grade,
                    // such as the tenth (counter 9), goes to ctrMainAward.
                    if(counter/3 == 0)
                        placer = ctrFirstLevelAwards;
                    else if(counter/3 == 1)
                        placer = ctrSecondLevelAwards;
                    else if(counter/3 == 2)
                        placer = ctrThirdLevelAwards;
                    else
                        placer = ctrMainAward;

                    questRewardsItems.Add(UIItemType.ItemAwardIcon.Create(placer, dataQuestRewards, reward));
                    counter++;
                }
            }
        }

        #region Event Handlers

        /// <summary>
        /// Stops updates while the window is hidden. AfterShow subscribes again and refreshes on
        /// the next show.
        /// </summary>
        protected override void AfterHide(object[] parameters)
        {
            base.AfterHide(parameters);

            if(dataPermanentBonuses != null)
                dataPermanentBonuses.OnChangedCollection -= UpdatePermanentBonuses;

            if(dataGold != null)
                dataGold.OnChangedItem -= this.UpdateGold;

            if(dataSlots != null)
                dataSlots.OnChangedCollection -= this.UpdateSlots;
        }

        /// <summary>
        /// Glory wins over settings when both toggles are on. With neither on, the stats tab is
        /// refreshed.
        /// </summary>
        public void UpdateTab()
        {
            if(gloryToggle.isOn)
            {
                this.UpdateGloryTab();
            }
            else if(settingsToggle.isOn)
            {
                this.UpdateSettingsTab();
            }
            else
            {
                this.UpdateStatusTab();
            }
        }
        #endregion
        #endregion
    }
}
