/*
 * Fast-buy button for the unit currently chosen by the level settings helper. Start wires the
 * click and subscribes UpdateInfo to gold and unit-collection changes, so the icon, level, price
 * and clickability stay current; OnDestroy removes both subscriptions. A click plays a scale tween
 * and then runs FastBuy: with a free slot it sends a shop-buy message for that unit id, otherwise
 * it shows the no-slots caption for a few seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

namespace CyreLor.UI
{
    public class ButtonFastBuyUnitMergeGames : UIBase
    {
        // ПОЛЯ И СВОЙСТВА

        #region 
        [SerializeField] private Button button;
        [SerializeField] private Image iconUnit;
        [SerializeField] private TextMeshProUGUI level;
        [SerializeField] private TextMeshProUGUI price;

        [SerializeField] private RectTransform noSlotsCaptionPanel;
        /// <summary>
        /// Seconds the no-slots caption stays visible.
        /// </summary>
        [SerializeField] private int timeToShowNoSlotCaption = 2;
        #endregion

        // ЛОКАЛЬНЫЕ ПЕРЕМЕННЫЕ

        #region 
        private DataUnits dataUnits;
        private ReferenceSettingsLevelHelper settingsLevelHelper;
        private DataResource dataGold;
        private DataUnit currentFastBuyUnit;
        private DataSlots dataSlots;
        private Coroutine showNoSlotsCaptionCorutine;

        #endregion

        // СТАНДАРТНЫЕ МЕТОДЫ

        #region 
        #endregion

        // ОСТАЛЬНЫЕ МЕТОДЫ

        #region 
        public void ShowNoSlotCaption()
        {
            // A repeat request hides the panel and stops the running timer, so each call restarts
            // the full display time and an earlier coroutine cannot hide the panel early.
            if (showNoSlotsCaptionCorutine != null)
            {
                noSlotsCaptionPanel.gameObject.SetActive(false);
                StopCoroutine(showNoSlotsCaptionCorutine);
            }

            showNoSlotsCaptionCorutine = StartCoroutine(OnShowNoSlotCaption());
        }

        private IEnumerator OnShowNoSlotCaption()
        {
            noSlotsCaptionPanel.gameObject.SetActive(true);

            yield return new WaitForSeconds(timeToShowNoSlotCaption);

            noSlotsCaptionPanel.gameObject.SetActive(false);
        }

        private void Start()
        {
            button.onClick.AddListener(OnFastBuyClick);
            settingsLevelHelper = new ReferenceSettingsLevelHelper();
            dataUnits = GetDatas<DataUnits>(ReferenceType.Units);
            dataSlots = GetDatas<DataSlots>(ReferenceType.Slots);
            dataGold = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.gold");
            if (dataGold != null)
            {
                dataGold.OnChangedItem += UpdateInfo;
            }

            if (dataUnits != null)
            {
                dataUnits.OnChangedCollection += UpdateInfo;

                UpdateInfo();
            }
        }

        private void OnFastBuyClick()
        {
            transform.TweenScale(FastBuy);
        }

        private void FastBuy()
        {
            if (dataSlots.GetFree() != null)
            {
                StaticType.UI.Reaction(Message.ItemShopBuy, ReferenceType.Units, settingsLevelHelper.CurrentFastBuyUnitId, true);
            }
            else
            {
                ShowNoSlotCaption();
            }
        }

        private void UpdateInfo()
        {
            // The unit is looked up again on every refresh using the helper's current id, so the
            // button follows changes in which unit is offered.
            currentFastBuyUnit = dataUnits.GetItem<DataUnit>(settingsLevelHelper.CurrentFastBuyUnitId);

            // Keeps the existing sprite when loading the icon yields null.
            iconUnit.sprite = ResourcesLoader.Load<Sprite>(currentFastBuyUnit.Reference.IconAction) ?? iconUnit.sprite;
            level.text = currentFastBuyUnit.Reference.Level.ToString();

            IPrice _price = currentFastBuyUnit.Reference.GetPrice(Payer);

            price.text = _price.GetAmountString(Payer);
            // The button is clickable only while the payer can afford the price.
            button.interactable = _price.Check(Payer);
        }

        private void OnDestroy()
        {
            if (dataUnits != null)
            {
                dataUnits.OnChangedCollection -= UpdateInfo;

            }
            if (dataGold != null)
            {
                dataGold.OnChangedItem -= UpdateInfo;
            }
        }
        #endregion

    }
}
