/*
 * Shows one quest's progress for its current grade, with a reward price view and a claim button.
 * Initialize binds the quest, subscribes UpdateItem to its changes and wires the claim button.
 * OnEnable also redraws, and does nothing until a quest is bound. UpdateItem recomputes the text
 * and slider, creates the reward view once and then reuses it, and toggles the button, the slider
 * and the whole item by quest state.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// UI элемент продвижения задания
    /// </summary>
    public class ItemQuestMergeGames : UIBase, IUIItem
    {
        #region private Members

        DataQuest quest  = default;
        /// <summary>
        /// Grade read in UpdateItem; OnClaimClick takes its reward before collecting.
        /// </summary>
        ReferenceQuestGrade curGrade = default;


        [SerializeField]
        TextMeshProUGUI txtDescription = default; //описание
        [SerializeField]
        TextMeshProUGUI txtProgress = default; //прогресс 

        [SerializeField]
        Slider sliderProgress = default;  // слидер прогресса
        /// <summary>
        /// Reward view created on the first UpdateItem and updated in place afterwards.
        /// </summary>
        ItemPriceViewMergeGames priceViewVerticalItem = default; //  UI Item награды

        [Space]
        [SerializeField]
        RectTransform rewardPricePlacer = default;  // цена награды
        [SerializeField]
        Button btnClaim = default;                  // кнопка завершения задания

        [SerializeField]
        TextMeshProUGUI btnClaimText = default;     // текст кнопки завершения задания

        [SerializeField]
        [SoundMixerSelector(SoundMixer.UI)]
        int soundClaim = 7;                                      // звук
        #endregion private Members

        #region IUIItem Members

        /// <summary>
        /// Stored as a long but exposed as an int through a cast.
        /// </summary>
        long id = -1;
        /// <inheritdoc cref="IUIItem.ID"/>
        public int ID { get => (int)id; set => id = value; }

        /// <inheritdoc cref="IUIItem.ItemType"/>>
        public UIItemType ItemType => UIItemType.ItemQuestView;
        /// <inheritdoc cref="IUIItem.DestroySelf"/>>
        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        /// <inheritdoc cref="IUIItem.Initialize(object[])"/>
        public void Initialize(params object[] parameters)
        {
            btnClaimText.text = "c_claim".Translate();
            quest = parameters.Get<DataQuest>(0);
            // Redraws whenever the quest data changes; OnDestroy removes the handler.
            quest.OnChangedItem += UpdateItem;
            btnClaim.onClick.AddListener(TweenClaimButton);

            UpdateItem();
        }
        /// <inheritdoc cref="MonoBehaviour.OnEnable"/>
        private void OnEnable()
        {
            UpdateItem();
        }


        void TweenClaimButton()
        {
            // Collecting runs from the tween's completion callback, after the ping-pong scale.
            btnClaim.transform.TweenScale(OnClaimClick, TweenMode.PingPong);
        }
        void OnClaimClick()
        {
            // Sound, reward page and redraw run only when Collect succeeds; the page shows the
            // reward just paid, as Collect redraws the item with the next grade.
            IPrice reward = curGrade.Reward;
            if (quest.Collect(Payer))
            {
                ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundClaim);
                ExtensionsBase.Reaction(StaticType.UI, Message.SetPage, Page.CongratulatePrice, Page.Quests, reward);
                UpdateItem();
            }
        }

        /// <inheritdoc cref="MonoBehaviour.OnDestroy"/>
        private void OnDestroy()
        {
            if (quest != null)
            {
                quest.OnChangedItem -= UpdateItem;
            }
        }
        /// <inheritdoc cref="UIBase.UpdateItem"/>
        public void UpdateItem()
        {
            if (quest == null)
            {
                return;
            }
            curGrade = quest.CurrentGrade;
            if (txtDescription != null)
            {
                txtDescription.text = quest.Reference.Name.Translate();
            }

            double amountMax = curGrade.Amount;
            double amountQuest = quest.Amount;
            if (txtProgress != null)
            {
                // Lower-better quests show the raw amount, while others cap it at the target: 12
                // of 10 shows "10/10", but "12/10" when lower is better.
                string amountString = (quest.Reference.LowerBetter ? amountQuest.ToString() : Math.Min(amountQuest, amountMax).ToString()) +
                    "/" + amountMax.ToString();
                txtProgress.text = amountString;
            }
            if (sliderProgress != null)
            {
                double slider = amountQuest / amountMax;
                // The ratio is clamped to 0..1, so 5 of 10 gives 0.5 and 12 of 10 gives 1.
                sliderProgress.value = (float)(slider > 1 ? 1 : slider < 0 ? 0 : slider);
            }
            if (priceViewVerticalItem == null)
            {
                System.Collections.Generic.List<ItemPriceViewMergeGames.PriceViewOption> options = new System.Collections.Generic.List<ItemPriceViewMergeGames.PriceViewOption>();
                // Rating quests hide the right background of the reward view.
                if (quest.Reference.QuestType == "quest.rating")
                {
                    options.Add(ItemPriceViewMergeGames.PriceViewOption.HideRight);
                }
                priceViewVerticalItem = ExtensionMethods.Create<ItemPriceViewMergeGames>(UIItemType.ItemPriceQuestView, rewardPricePlacer, curGrade.Reward, options);
            }
            else
            {
                priceViewVerticalItem.UpdateItem(curGrade.Reward);
            }

            // Claim appears only for completed quests, and the slider is shown exactly when the
            // claim button is not.
            btnClaim.gameObject.SetActive(quest.State == QuestState.Completed);
            sliderProgress.gameObject.SetActive(!btnClaim.gameObject.activeSelf);
            // Collected quests hide the whole item; enabling it again triggers OnEnable and a
            // redraw.
            gameObject.SetActive(quest.State != QuestState.Collected);
        }

        public void Move(int index)
        {
        }
        #endregion IUIItem Members
    }
}
