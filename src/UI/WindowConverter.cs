namespace CyreLor.UI
{
    using System.Collections.Generic;
    using System;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using TMPro;
    /// <summary>
    /// Exchanges a chosen number of reward units for the matching amount of the price resource,
    /// where one unit costs the action's reference price.
    /// </summary>
    public class WindowConverter : Window
    {
        [SerializeField] private string actionId = "actions.goldtopremium";
        [SerializeField] private TMP_InputField inputFieldAmount;
        [SerializeField] private RectTransform placePrice;
        [SerializeField] private RectTransform placeReward;
        [SerializeField] private Image imageReward;
        [SerializeField] private Button buttonMin;
        [SerializeField] private Button buttonMinus;
        [SerializeField] private Button buttonPlus;
        [SerializeField] private Button buttonMax;
        [SerializeField] private Button buttonExchange;
        [SerializeField] private RectTransform placeFullPrice;

        [SerializeField]
        private int soundBuyPremiumCurrency = 6;
        [SerializeField, SoundMixerSelector(SoundMixer.UI)]
        private int soundOnButtonClick = 12;

        private Page callFromPage = Page.Main;

        private DataAction dataAction;
        private DataResources dataResources;

        private ReferencePriceResource fullPrice;
        private ReferenceRewardUniversal fullReward;

        private List<IUIItem> items;

        private ItemPriceViewMergeGames itemFullPrice;

        public void OnInputChanged()
        {
            // Reads the field's own text, as the rendered label may end in an invisible
            // character; text that does not parse as a number throws here.
            fullReward.Amount = Convert.ToDouble(inputFieldAmount.text);
            UpdateInfo();
        }

        private double MaxReward
        {
            get
            {
                // Whole reward units the player can afford: the held amount of the price resource
                // divided by the unit price, rounded down. With 250 held and a unit price of 100,
                // this gives 2.
                double num = Math.Floor(dataResources.GetItem<DataResource>(fullPrice.ResourceId).Value / dataAction.Reference.Price.GetAmount(Payer));
                // Never below 1, so Max and Plus always leave at least one unit selected even when
                // the player can afford none.
                return (num >= 1) ? num : 1;
            }
        }

        protected override void Start()
        {
            base.Start();

            dataAction = ExtensionsBase.GetData<DataAction>(ReferenceType.Actions, actionId);
            dataResources = ExtensionsBase.GetDatas<DataResources>(ReferenceType.Resources);

            if (dataAction != null)
            {
                // The price and reward are cloned so that changing their amounts for the selected
                // quantity leaves the shared action reference untouched.
                fullPrice = dataAction.Reference.Price.Clone();
                fullReward = dataAction.Reference.Reward.Clone();
            }
        }

        protected override void Awake()
        {
            base.Awake();

            buttonExchange.onClick.AddListener(TweenExchangeButton);
            buttonMin.onClick.AddListener(TweenMinButton);
            buttonMinus.onClick.AddListener(TweenMinusButton);
            buttonPlus.onClick.AddListener(TweenPlusButton);
            buttonMax.onClick.AddListener(TweenMaxButton);
        }

        private void TweenPlusButton()
        {
            buttonPlus.transform.TweenScale(OnPlusClick, TweenMode.PingPong);
        }

        private void TweenMinusButton()
        {
            buttonMinus.transform.TweenScale(OnMinusClick, TweenMode.PingPong);
        }

        private void TweenMinButton()
        {
            buttonMin.transform.TweenScale(OnMinClick, TweenMode.PingPong);
        }

        private void TweenMaxButton()
        {
            buttonMax.transform.TweenScale(OnMaxClick, TweenMode.PingPong);
        }

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            // Only the shop is honoured as a return target; any other caller is treated as the
            // main screen.
            callFromPage = parameters.Get<Page>(1);

            if (callFromPage != Page.Shop)
            {
                callFromPage = Page.Main;
            }

            if (dataResources != null)
            {
                // While the window is shown, resource changes refresh the total price and the
                // exchange button state. AfterHide and OnDestroy remove this handler again.
                dataResources.OnChangedCollection += UpdateInfo;
            }

            // Price views from an earlier showing are destroyed before new ones are created, so
            // reopening the window does not stack duplicate views.
            if (items != null)
            {
                foreach (IUIItem item in items)
                {
                    item.DestroySelf();
                }

                items.Clear();
            }
            else { items = new List<IUIItem>(); }

            items.Add(
            ExtensionMethods.Create(
                UIItemType.ItemPriceViewConverter,
                placePrice,
                dataAction.Reference.Price,
                true
            )
        );
            items.Add(
            ExtensionMethods.Create(
                UIItemType.ItemPriceViewConverter,
                placeReward,
                dataAction.Reference.Reward,
                true
            )
            );
            // Kept separately from the list because UpdateInfo writes the running total into this
            // view.
            itemFullPrice = ExtensionMethods.Create<ItemPriceViewMergeGames>(
            UIItemType.ItemPriceViewConverter,
            placeFullPrice,
            fullPrice,
            true
            );

            items.Add(itemFullPrice);

            UpdateInfo();
        }

        private void OnExitReaction()
        {
            if (callFromPage == Page.Main)
                Close();
            else
                Event(Message.SetPage, callFromPage, 1);
        }

        protected override void AfterHide(object[] parameters)
        {
            base.AfterHide(parameters);
            if (dataResources != null)
            {
                dataResources.OnChangedCollection -= UpdateInfo;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (dataResources != null)
            {
                dataResources.OnChangedCollection -= UpdateInfo;
            }
        }

        private void UpdateInfo()
        {
            // Writing the formatted amount back into the field keeps the display in step with Min,
            // Max, Plus and Minus.
            inputFieldAmount.text = fullReward.Amount.ToFormatNumber();

            // Total cost is the selected units times the unit price; 3 units at 100 each gives
            // 300.
            fullPrice.Amount = fullReward.Amount * dataAction.Reference.Price.Amount;

            itemFullPrice.SetValue(fullPrice.GetAmountString(Payer));
            // Exchange is enabled only when the payer can cover the full total.
            buttonExchange.interactable = fullPrice.Check(Payer);
        }

        private void OnMinClick()
        {
            if (soundOnButtonClick >= 0)
                ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundOnButtonClick);

            fullReward.Amount = 1;
            UpdateInfo();
        }

        private void OnMaxClick()
        {
            if (soundOnButtonClick >= 0)
                ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundOnButtonClick);

            fullReward.Amount = MaxReward;

            UpdateInfo();
        }

        private void OnMinusClick()
        {
            if (soundOnButtonClick >= 0)
                ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundOnButtonClick);

            fullReward.Amount--;

            // Minus stops at 1 unit.
            if (fullReward.Amount < 1)
            {
                fullReward.Amount = 1;
            }

            UpdateInfo();
        }

        private void OnPlusClick()
        {
            if (soundOnButtonClick >= 0)
                ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundOnButtonClick);

            fullReward.Amount++;

            // Plus stops at the current affordable maximum, which is re-evaluated on every click.
            if (fullReward.Amount > MaxReward)
            {
                fullReward.Amount = MaxReward;
            }

            UpdateInfo();
        }

        private void OnExchangeClick()
        {
            // The reward is granted only after the full price has been paid.
            if (fullPrice.Pay(Payer, null))
            {
                fullReward.Pay(Payer, null);
                ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundBuyPremiumCurrency);
                ExtensionsBase.Reaction(StaticType.UI, Message.Exchange);
                // Resets the selection to 1 unit, which also plays the click sound.
                OnMinClick();
            }
        }

        private void TweenExchangeButton()
        {
            buttonExchange.transform.TweenScale(OnExchangeClick, TweenMode.PingPong);
        }
    }
}
