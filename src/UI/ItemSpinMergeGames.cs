/*
 * Shows a price for a spin. Initialize reads an IPrice from parameter 0, names the object after
 * the item type and price id, fills the translated amount text and loads the currency icon.
 * SetValue later overwrites the price text directly.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemSpinMergeGames : UIBase, IUIItem
    {
        [SerializeField]
        TextMeshProUGUI priceText;

        [SerializeField]
        Image valutaIcon;

        private IPrice price;
        private IPayer payer;
        private string iconPath = string.Empty;

        public int ID
        {
            get;set;
        }

        public UIItemType ItemType
        {
            get
            {
                return UIItemType.ItemSpin;
            }
        }

        public void DestroySelf()
        {
            // Unity's overloaded null check treats a destroyed GameObject as null, so Destroy is
            // skipped for one that is already gone.
            if (gameObject != null)
            {
                Destroy(this.gameObject);
            }
        }

        public void Initialize(object[] parameters)
        {
            this.price = parameters.Get<IPrice>(0);
            // Gives names of the form ItemSpin[id] to tell instances apart in the hierarchy.
            this.name = $"{this.ItemType}[{this.price.Id}]";
            this.payer = ExtensionsBase.Instance<IProfileCommon>(StaticType.ProfileCommon);
            this.iconPath = price.Icon;

            if (priceText != null)
            {
                // The amount string comes from the inherited Payer, not from the payer field set
                // just above.
                this.priceText.text = this.price.GetAmountString(this.Payer).Translate();
            }

            if (valutaIcon != null)
            {
                Sprite resource = ResourcesLoader.Load<Sprite>(this.iconPath);

                if (resource != null)
                {
                    this.valutaIcon.sprite = resource;
                }
            }
        }

        /// <summary>
        /// Sets the text with no null check on priceText, unlike Initialize.
        /// </summary>
        public void SetValue(string value) => this.priceText.text = value;

        public void Move(int index)
        {
            throw new System.NotImplementedException();
        }
    }
}
