/*
 * Shows a price as two text slots with optional backgrounds, a currency icon and its backdrop, and
 * switches fonts to match whether a related button is interactable. Initialize reads a
 * reverse-position flag, display options and the related button, applies fonts, then hands the
 * price to UpdateItem. UpdateItem can be called again later to show a new price with the same
 * settings. The amount and a translated left label go through SetText, which hides empty slots,
 * and the options can then hide either background.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// UI компонент представления стоимости
    /// </summary>
    public class ItemPriceViewMergeGames : UIBase, IUIItem
    {
        #region Constants

        /// <summary>
        /// Serialized so one component class can report different item types; the type also becomes
        /// part of the object name in UpdateItem.
        /// </summary>
        [SerializeField]
        private UIItemType itemType = UIItemType.ItemPriceView;
     
        #endregion Constants

        #region Public Members

        /// <inheritdoc cref="IUIItem.ID"/>
        public int ID { get; set; }

        /// <inheritdoc cref="IUIItem.ItemType"/>
        public UIItemType ItemType => itemType;

  

        /// <inheritdoc cref="IUIItem.DestroySelf"/>
        public void DestroySelf()
        {
            if (gameObject != null)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Display options passed to Initialize; HideRight and HideLeft turn off the matching text
        /// background.
        /// </summary>
        public enum PriceViewOption
        {
            None,
            HideRight,
            HideLeft
        }
        #endregion Public Members

        #region Private Members

        [SerializeField]
        TextMeshProUGUI textRight = default;

        [SerializeField]
        TextMeshProUGUI textLeft = default;

        /// <summary>
        /// When set, the amount goes to the left text and the label to the right; Initialize
        /// overwrites the inspector value.
        /// </summary>
        [SerializeField]
        bool reverseTextPositions = default;

        [SerializeField]
        Image valutaIcon = default;

        [SerializeField]
        GameObject textRightBack = default;

        [SerializeField]
        GameObject textLeftBack = default;

        [SerializeField]
        Image imageIconBG = default;

        [SerializeField]
        TMP_FontAsset disabledFontAsset = default;

        [SerializeField]
        TMP_FontAsset mainLeftFontAsset = default;

        [SerializeField]
        TMP_FontAsset mainRightFontAsset = default;

        /// <summary>
        /// Resource path used when the price gives a null icon path.
        /// </summary>
        [SerializeField]
        string iconByDefault = string.Empty;

        /// <summary>
        /// Button whose interactable state decides which fonts UpdateFonts applies; it may be null.
        /// </summary>
        Button relatedButton = default;

        IPrice price = default;

        string iconPath = string.Empty;

        /// <summary>
        /// Options from Initialize; replaced by an empty list when none are given, so UpdateItem
        /// can always query it.
        /// </summary>
        List<PriceViewOption> option = default;

        /// <summary>
        /// Fonts follow the button's state at the moment of the call; call again after that state
        /// changes, because nothing here watches it.
        /// </summary>
        public void UpdateFonts()
        {
            if (relatedButton != null)
            {
                EnableFont(relatedButton.interactable);
            }
            else
            {
                EnableFont(true);
            }
        }
        public void EnableFont(bool enable = true)
        {
            // All three font assets must be assigned, otherwise the fonts are left as they are.
            if (disabledFontAsset != null && mainLeftFontAsset != null && mainRightFontAsset != null)
            {
                if (enable)
                {
                    if (textLeft != null)
                    {
                        textLeft.font = mainLeftFontAsset;
                    }
                    if (textRight != null)
                    {
                        textRight.font = mainRightFontAsset;
                    }
                }
                else
                {
                    // Both texts share one disabled font.
                    if (textRight != null)
                    {
                        textRight.font = disabledFontAsset;
                    }
                    if (textLeft != null)
                    {
                        textLeft.font = disabledFontAsset;
                    }
                }
            }
        }

        #endregion Private Members

        #region IUIItem Methods
        /// <inheritdoc cref="IUIItem.Initialize(object[])"/>
        public void Initialize(params object[] parameters)
        {
            // The flag, the options list, the button and the price are each read by type at index
            // 0.
            reverseTextPositions = parameters.Get<bool>(0);
            option = parameters.Get<List<PriceViewOption>>(0);
            relatedButton = parameters.Get<Button>(0);
            // Fonts are set before the price text, whether or not a price is given.
            UpdateFonts();
            if (option == null)
            {
                option = new List<PriceViewOption>();
            }

            UpdateItem(parameters.Get<IPrice>(0));
        }

        /// <summary>
        /// Обновление UI с проверкой на возможность обновления
        /// </summary>
        /// <param name="newPrice"> цена </param>
        public void UpdateItem(IPrice newPrice)
        {
            if (newPrice != null)
            {
                price = newPrice;
                // Names the object after its type and price id, for example ItemPriceView[12].
                name = $"{ItemType}[{price.Id}]";
                iconPath = price.Icon;
                // If the price has no right text, the amount string is shown alone; otherwise the
                // translated right text is a format with the amount as {0}, so "x{0}" and "50"
                // give "x50".
                SetText(reverseTextPositions ? textLeft : textRight, textRightBack, price.TextRight.IsNullOrEmpty() ? price.GetAmountString(Payer) : string.Format(price.TextRight.Translate(), price.GetAmountString(Payer)));
                SetText(reverseTextPositions ? textRight : textLeft, textLeftBack, price.TextLeft.Translate());
                if (textLeft != null)
                {
                    textLeft.color = price.Color;
                }
                if (textRight != null)
                {
                    textRight.color = price.Color;
                }
                // These run after SetText, so when a background is assigned, the options decide
                // its final visibility.
                if (textRightBack != null)
                {
                    textRightBack.gameObject.SetActive(!option.Contains(PriceViewOption.HideRight));
                }
                if (textLeftBack != null)
                {
                    textLeftBack.gameObject.SetActive(!option.Contains(PriceViewOption.HideLeft));
                }

                if (valutaIcon != null)
                {
                    Sprite spriteTemp;
                    // Only a null path falls back to the default icon; an empty path is passed to
                    // the loader as is.
                    if (iconPath == null)
                    {
                        spriteTemp = ResourcesLoader.Load<Sprite>(iconByDefault);
                    }
                    else
                    {
                        spriteTemp = ResourcesLoader.Load<Sprite>(iconPath);
                    }
                    if (spriteTemp != null)
                    {
                        valutaIcon.sprite = spriteTemp;
                    }
                    if (imageIconBG != null)
                    {
                        // The backdrop uses the price's back icon and keeps the current sprite
                        // when that icon does not load.
                        spriteTemp = ResourcesLoader.Load<Sprite>(price.GetIcon("back")) ?? imageIconBG.sprite;
                        if (spriteTemp != null)
                        {
                            imageIconBG.sprite = spriteTemp;
                        }
                    }
                }
            }
            else
            {
                // A null price leaves the previous display untouched.
                Debug.LogError("Error of update ItemPriceView by null IPrice for item " + name);
            }
        }
        /// <summary>
        /// Установить текст с даным форматообразованием
        /// </summary>
        /// <param name="text"> компонент текста </param>
        /// <param name="textBack"> текстовый задний фон </param>
        /// <param name="value"> значение текста </param>
        private void SetText(TextMeshProUGUI text, GameObject textBack, string value)
        {
            if (text != null)
            {
                if (textBack != null)
                {
                    // Backgrounds are hidden for an empty value and for the literal "0", but the
                    // text itself stays visible for "0".
                    textBack.SetActive(!value.IsNullOrEmpty() && value != "0");
                }
                text.gameObject.SetActive(!value.IsNullOrEmpty());
                text.text = value;
            }
        }

        /// <summary>
        /// Установить значение в ячейку стоимости
        /// </summary>
        /// <param name="value"> значение </param>
        public void SetValue(string value)
        {
            // Writes the same raw value to both texts, bypassing formatting, translation and
            // visibility rules.
            textLeft.text = value;
            textRight.text = value;
        }

        /// <inheritdoc cref="IUIItem.Move(int)"/>
        public void Move(int index)
        {
        }
        #endregion IUIItem Methods
    }
}
