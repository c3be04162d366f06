/*
 * Shows one permanent-bonus upgrade as a shop row. Initialize subscribes to the bonus data's
 * change event and draws the row once. Each redraw reads the next grade, or the current grade when
 * there is no next one, and fills the icon, price, level, description and the from/to percent
 * values. A click hands OnBuyClick to a scale tween on the buy button, and OnBuyClick sends the
 * purchase message and redraws. The subscription made in Initialize is removed in OnDestroy
 * through the same stored bonus object.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemShopTycoonMergeGames : UIBase, IUIItem
    {
        [SerializeField]
        Image unitIcon;

        [SerializeField]
        TextMeshProUGUI unitPrice;

        [SerializeField]
        TextMeshProUGUI unitLevel;

        [Space]
        [SerializeField]
        TextMeshProUGUI descriptionText;

        [SerializeField]
        TextMeshProUGUI amountFromText;

        [SerializeField]
        RectTransform arrowPlacer;

        [SerializeField]
        TextMeshProUGUI amountToText;

        [SerializeField]
        TextMeshProUGUI buttonBuyText;

        [Space]
        [SerializeField]
        RectTransform itemPricePlacer;

        [SerializeField]
        Button buyButton;

        [SerializeField]
        TMP_FontAsset enabledFont;

        [SerializeField]
        TMP_FontAsset disabledFont;

        [Space]
        [SerializeField]
        TextMeshProUGUI saleText;

        [SerializeField]
        Image saleIcon;

        /// <summary>
        /// Bonus data passed to Initialize. It is read by every redraw and is the event source that
        /// OnDestroy unsubscribes from.
        /// </summary>
        private DataPermanentBonus bonuses;
        /// <summary>
        /// Price of the grade on display, refreshed on each redraw and used to decide whether the
        /// buy button can be pressed.
        /// </summary>
        private IPrice priceInfo;
        private IUIItem priceViewVerticalItem;
        private string saleIconPath = string.Empty;
        private long id = -1;

        /// <summary>
        /// Sets the buy caption's font to match the button's interactable state. Nothing changes
        /// unless both fonts are assigned, so it has to run after interactable is set, which is why
        /// UpdateItem calls it last.
        /// </summary>
        private void UpdateFont()
        {
            if (enabledFont != null && disabledFont != null)
            {
                if (buyButton.interactable)
                {
                    buttonBuyText.font = enabledFont;
                }
                else
                {
                    buttonBuyText.font = disabledFont;
                }
            }
        }

        public int ID
        {
            get { return (int)id; }
            set { this.id = value; }
        }

        public UIItemType ItemType
        {
            get
            {
                return UIItemType.ItemShopTycoon;
            }
        }

        public void DestroySelf()
        {
            Destroy(this.gameObject);
        }

        /// <summary>
        /// Expects the DataPermanentBonus at parameter index 0. Adds the click listener and the
        /// change subscription, then draws once so the row is filled before any change event
        /// arrives.
        /// </summary>
        public void Initialize(object[] parameters)
        {
            this.bonuses = parameters.Get<DataPermanentBonus>(0);

            this.buyButton.onClick.AddListener(this.TweenBuyButton);

            this.bonuses.OnChangedItem += UpdateItem;

            UpdateItem(this.bonuses);
        }

        /// <summary>
        /// Parameterless overload that matches the OnChangedItem event; it redraws from the stored
        /// bonus data.
        /// </summary>
        private void UpdateItem()
        {
            this.UpdateItem(this.bonuses);
        }

        /// <summary>
        /// Stops the bonus data from calling into a destroyed object. The null check covers an
        /// object that is destroyed before Initialize ran.
        /// </summary>
        private void OnDestroy()
        {
            if (this.bonuses != null)
            {
                this.bonuses.OnChangedItem -= UpdateItem;
            }
        }

        /// <summary>
        /// Takes the base Data type but casts it to DataPermanentBonus, so any other Data subtype
        /// throws InvalidCastException.
        /// </summary>
        public void UpdateItem(Data newBonusesData)
        {
            DataPermanentBonus permanentData = (DataPermanentBonus)newBonusesData;

            ReferenceBonusGrade newGrade = permanentData.NextGrade;
            ReferenceBonusGrade currentGrade = permanentData.CurrentGrade;

            bool isMaxLevel = false;

            // A null NextGrade marks the max level. The current grade is then shown in its place,
            // and the buy branch below is skipped.
            if (newGrade == null)
            {
                isMaxLevel = true;
                newGrade = currentGrade;
            }

            // If both grades are null, nothing is redrawn and the row keeps its previous contents.
            if (newGrade != null)
            {
                this.priceInfo = newGrade.Price;

                Sprite resource = ResourcesLoader.Load<Sprite>(newGrade.Price.GetIcon("slot", string.Empty));

                // A sprite that fails to load leaves the previous sprite in place.
                if (resource != null)
                {
                    unitIcon.sprite = resource;
                }

                if (this.unitPrice != null)
                {
                    unitPrice.text = newGrade.Price.GetAmountString(Payer);
                }

                if (this.unitLevel != null)
                {
                    unitLevel.text = newGrade.Price.Level.ToString();
                }

                resource = ResourcesLoader.Load<Sprite>(this.saleIconPath);

                if (resource != null)
                {
                    saleIcon.sprite = resource;
                }

                if (this.descriptionText != null)
                {
                    // TextMeshPro rich text: the translated name, followed by the translated level
                    // label and number in parentheses, drawn at size 28.
                    this.descriptionText.text = $"{newGrade.Name.Translate()} <size=28>({"c_lv".Translate()} {newGrade.Level.ToString()})";
                }

                if (this.saleText != null)
                {
                    this.saleText.text = $"0%";
                }

                if (currentGrade != null)
                {
                    // Both percent texts read the first setting of a grade. At max level, newGrade
                    // equals currentGrade, so the from and to values are the same.
                    this.amountFromText.text = $"{((Setting)currentGrade.Settings.Items[0]).ToPercent()}%";
                }

                if (newGrade != null)
                {
                    this.amountToText.text = $"{((Setting)newGrade.Settings.Items[0]).ToPercent()}%";
                }

                // The button is pressable only when a price exists, the level is below max and the
                // payer passes the price check. Otherwise the row shows the max-level caption,
                // hides the price, the arrow and the target value, and disables the button.
                if (this.priceInfo != null && !isMaxLevel)
                {
                    this.buyButton.interactable = this.priceInfo.Check(this.Payer) && newGrade != null;
                    this.buttonBuyText.text = "c_level_up".Translate();
                    this.arrowPlacer.gameObject.SetActive(true);
                    this.amountToText.gameObject.SetActive(true);
                }
                else
                {
                    this.buttonBuyText.text = "c_max_level".Translate();
                    this.itemPricePlacer.gameObject.SetActive(false);
                    this.arrowPlacer.gameObject.SetActive(false);
                    this.amountToText.gameObject.SetActive(false);
                    this.buyButton.interactable = false;
                }

                UpdateFont();
            }
        }

        private void TweenBuyButton()
        {
            // Passes OnBuyClick as the callback to the ping-pong scale tween instead of running
            // the purchase directly in the click handler.
            this.buyButton.transform.TweenScale(OnBuyClick, TweenMode.PingPong, 1);
        }

        private void OnBuyClick()
        {
            // Sends the buy message keyed by the bonus reference id, then redraws at once without
            // waiting for a change event.
            ExtensionsBase.Reaction(StaticType.UI, Message.ItemShopBuy, ReferenceType.PermatentBonuses, this.bonuses.ReferenceId);
            this.UpdateItem(this.bonuses);
        }

        public void Move(int index)
        {
            throw new NotImplementedException();
        }
    }
}
