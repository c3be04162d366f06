/*
 * Shop entry for a permanent bonus grade. Initialize takes the grade reference and payer, builds
 * the price view and button state through UpdateItem, then sets the icon and translated
 * description and hooks up the buy button. A click plays a scale tween, sends a shop-buy message
 * with the grade id and refreshes, so the price and button show the state after the purchase
 * request.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CyreLor.UI
{
    public class ItemBoostShopMergeGames : UIBase, IUIItem
    {
        [SerializeField] private TextMeshProUGUI unitName;
        [SerializeField] private Image unitIcon;

        [SerializeField] private TextMeshProUGUI descriptionText;

        [SerializeField] private Button buttonBuy;
        [SerializeField] private RectTransform buttonContextPlacer;

        [SerializeField] private RectTransform costContextPlacer;

        private ReferenceBonusGrade bonusData;

        private IPrice priceInfo;
        private IPayer payer;
        private IUIItem buttonBuyItem;
        private IUIItem costViewItem;

        private string unitIconPath = string.Empty;
        private string unitDescription = string.Empty;
        private long id = -1;
        public int ID
        {
            // Held as a long and narrowed to int on read; a value outside the int range wraps.
            get => (int)id;
            set => id = value;
        }
        public UIItemType ItemType => UIItemType.ItemBoostShop;

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(object[] parameters)
        {
            bonusData = parameters.Get<ReferenceBonusGrade>(0);
            payer = parameters.Get<IPayer>(0);
            UpdateItem();

            unitIconPath = bonusData.Icon;
            unitDescription = bonusData.Description;

            // Each call to Initialize adds another listener, so a second call would send two
            // purchase messages per click.
            buttonBuy.onClick.AddListener(TweenBuyButton);
            // костыль в виду реализации обновления параметров баффов
            Sprite _iconBonus = ResourcesLoader.Load<Sprite>(unitIconPath);
            if (_iconBonus != null)
            {
                unitIcon.sprite = _iconBonus;
            }

            if (descriptionText != null)
            {
                descriptionText.text = unitDescription.Translate();
            }
        }

        private IUIItem CreateButtonBuy(IPrice _price, IPayer payer, RectTransform parent)
        {
            IUIItem _itemPrice = ExtensionMethods.Create(UIItemType.ItemPriceView, parent, _price, payer);
            return _itemPrice;
        }

        /// <summary>
        /// Reads the price from the grade on every call instead of caching it, so a refresh after
        /// buying uses whatever price the grade reports at that moment.
        /// </summary>
        public void UpdateItem()
        {
            priceInfo = bonusData.Price;

            if (unitName != null && priceInfo != null)
            {
                unitName.text = priceInfo.TextLeft.Translate();
            }

            UpdateButton();
        }
        /// <summary>
        /// Three cases: an affordable price shows an active, clickable button; a null price hides
        /// the button; an unaffordable price shows the button but disables it. In both visible
        /// cases the old price view is destroyed before a new one is made, so repeated refreshes do
        /// not stack views.
        /// </summary>
        private void UpdateButton()
        {
            if (priceInfo != null && priceInfo.Check(payer))
            {
                if (buttonBuyItem != null)
                {
                    buttonBuyItem.DestroySelf();
                }
                buttonBuyItem = CreateButtonBuy(priceInfo, payer, buttonContextPlacer);
                buttonBuy.gameObject.SetActive(true);
                buttonBuy.interactable = true;
            }
            else
            {
                if (priceInfo == null)
                {
                    buttonBuy.gameObject.SetActive(false);
                }
                else
                {
                    if (buttonBuyItem != null)
                    {
                        buttonBuyItem.DestroySelf();
                    }
                    buttonBuyItem = CreateButtonBuy(priceInfo, payer, buttonContextPlacer);

                    buttonBuy.gameObject.SetActive(true);
                    buttonBuy.interactable = false;
                }
            }
        }

        private void TweenBuyButton()
        {
            buttonBuy.transform.TweenScale(OnBuyClick);
        }

        private void OnBuyClick()
        {

            StaticType.UI.Reaction(Message.ItemShopBuy, ReferenceType.PermatentBonuses, bonusData.Id);

            UpdateItem();
        }

        public void Move(int index)
        {
        }
    }
}
