/*
 * Shows one level-up reward from a price reference: its icon, name and amount. Initialize is the
 * only setup step. It shows a plain amount text for resource rewards and a separate special-amount
 * block for any other reference type, with exactly one of the two visible.
 */
using CyreLor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// Награда за левелап игрока
    /// </summary>
    public class ItemLevelUpAwardMergeGames : UIBase, IUIItem
    {
        #region Private Members

        [SerializeField]
        Image icon = default;
        [SerializeField]
        Image backImage = default;
        [SerializeField]
        TextMeshProUGUI amountText = default;
        [SerializeField]
        TextMeshProUGUI awardNameText = default;
        [SerializeField]
        RectTransform specialAmountPlace = default;
        [SerializeField]
        TextMeshProUGUI specialAmountText = default;
        /// <summary>
        /// Reward reference read in Initialize.
        /// </summary>
        ReferencePrice price = default;
        string iconPath = "UI/Textures/Units/ship001.png";
        string backImagePath = "UI/Textures/Units/ship001.png";
        #endregion Private Members

        #region IUIItem Members

        int id = -1;
        /// <inheritdoc cref="IUIItem.ID"/>
        public int ID { get => id; set => id = value; }

        /// <inheritdoc cref="IUIItem.ItemType"/>
        public UIItemType ItemType => UIItemType.ItemLevelUpAward;

        public void DestroySelf()
        {
            Destroy(gameObject);
        }
        public void Initialize(params object[] parameters)
        {
            price = parameters.Get<ReferencePrice>(0);
            iconPath = price.Icon;
            if (icon != null)
            {
                // A missing sprite leaves the prefab's icon unchanged.
                Sprite sprite = ResourcesLoader.Load<Sprite>(iconPath);
                if (sprite != null)
                {
                    icon.sprite = sprite;
                }
            }

            if (price.ResourceType == ReferenceType.Resources)
            {
                if (amountText != null)
                {
                    // Amounts of zero or less show the translated none key; any other amount is
                    // shown through ToFormatNumber.
                    amountText.text = price.Amount > 0 ? price.Amount.ToFormatNumber() : "none".Translate();
                }
            }        
            else
            {
                if (specialAmountText != null)
                {
                    // Non-resource rewards get a plus sign, for example "+5" for an amount of 5.
                    specialAmountText.text = price.Amount > 0 ? "+" + price.Amount.ToFormatNumber() : "none".Translate();
                }
            }

            // Visibility uses the same type test as the texts above, so only the filled block is
            // shown.
            specialAmountPlace.gameObject.SetActive(price.ResourceType != ReferenceType.Resources);
            amountText.gameObject.SetActive(price.ResourceType == ReferenceType.Resources);

            if (awardNameText != null)
            {
                awardNameText.text = price.TextLeft.Translate();
            }
            // The id comes from the first int parameter and is set last.
            id = parameters.Get<int>(0);
        }
        public void Move(int index)
        {
        }
        #endregion IUIItem Members
    }
}
