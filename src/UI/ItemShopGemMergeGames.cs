/*
 * Shop card for one gem pack purchase: it shows the pack's icon, sale and hot badges, gem amount
 * and full price, and sends a buy request when its button is pressed. Initialize keeps the
 * purchase and its reference and subscribes UpdateItem to the purchase's change event; OnDestroy
 * removes that subscription. Each redraw reads the reference captured in Initialize. The buy
 * button first plays a scale pulse, whose callback sends the request.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace CyreLor.UI
{
    public class ItemShopGemMergeGames : UIBase, IUIItem
    {
        [SerializeField]
        private TextMeshProUGUI amountGemText;

        [SerializeField]
        private Image gemsIcon;

        [SerializeField]
        private RectTransform salePercentIcon;

        [SerializeField]
        private TextMeshProUGUI salePercentText;

        [SerializeField]
        private RectTransform hotIcon;

        [SerializeField]
        private TextMeshProUGUI hotIconText;

        [SerializeField, Space]
        private TextMeshProUGUI packCostText;

        [SerializeField]
        private Button buyPackButton;

        private DataPurchase purchase;
        private ReferencePurchase refPurchase;

        private IUIItem priceView;

        long id = -1;

        public int ID
        {
            get
            {
                return (int)id;
            }
            set
            {
                id = value;
            }
        }

        public UIItemType ItemType
        {
            get
            {
                return UIItemType.ItemShopGem;
            }
        }


        #region Functions
        public void DestroySelf()
        {
            Destroy(this.gameObject);
        }

        public void Initialize(object[] parameters)
        {
            purchase = parameters.Get<DataPurchase>(0);
            buyPackButton.onClick.AddListener(TweenBuyButton);

            purchase.OnChangedItem += UpdateItem;

            refPurchase = purchase.Reference;

            // The first draw happens here; later redraws come from the purchase's change event.
            UpdateItem();
        }
        

        public void UpdateItem()
        {
            if (gemsIcon != null)
            {
                var icon = ResourcesLoader.Load<Sprite>(refPurchase.Icon);

                if (icon != null)
                {
                    gemsIcon.sprite = icon;
                }
            }


            if (salePercentIcon != null)
            {
                // The sale badge shows only when the bonus text is non-empty, and that text is
                // written as is, without translation.
                salePercentIcon.gameObject.SetActive(!refPurchase.Bonus.IsNullOrEmpty());
            }


            if (salePercentText != null)
            {
                salePercentText.text = (refPurchase.Bonus);
            }


            if (hotIconText != null)
            {
                hotIconText.text = refPurchase.Hot.Translate();
            }

            if (hotIcon != null)
            {
                // The hot badge likewise shows only when the hot text is non-empty; that text is
                // translated.
                hotIcon.gameObject.SetActive(!refPurchase.Hot.IsNullOrEmpty());
            }


            if (amountGemText != null)
            {
                var rewards = refPurchase.Rewards;
                // The amount comes from the first reward, cast to ReferenceRewardUniversal. With
                // no rewards, the label keeps its previous text.
                if (rewards.Items.Count > 0)
                {
                    amountGemText.text = ((ReferenceRewardUniversal)rewards.Items[0]).Amount.ToString();
                }
            }


            if (packCostText != null)
            {
                // Shows the purchase data's FullPrice string, not a value from the reference.
                packCostText.text = (purchase.FullPrice);
            }
        }

        IUIItem CreateRewardItem(IPrice _price, IPayer payer, RectTransform parent)
        {
            var item = ExtensionMethods.Create(UIItemType.ItemPriceView, parent, _price, payer);

            return item;
        }

        void OnDestroy()
        {
            if (purchase != null)
            {
                purchase.OnChangedItem -= UpdateItem;
            }
        }

        void TweenBuyButton()
        {
            // The pulse runs once in ping-pong mode with OnBuyClick as its callback.
            buyPackButton.transform.TweenScale(OnBuyClick, TweenMode.PingPong, 1);
        }


        void OnBuyClick()
        {
            // Asks the UI to buy this pack, identified by the purchase reference id.
            StaticType.UI.Reaction(Message.ItemShopBuy, ReferenceType.Purchases, purchase.ReferenceId);
        }

        public void Move(int index)
        {
        }
        #endregion

    }
}
