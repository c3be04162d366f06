/*
 * Shop card for one time warp boost, showing its icon, name, description and two price views: the
 * gem cost and the reward. Initialize subscribes to the warp's change event so every change
 * redraws the card through UpdateItem, and OnDestroy removes that subscription. The price views
 * are created once under their placers and afterwards only updated. A buy press first plays a
 * scale tween and a sound, and the purchase logic runs as the tween's callback.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemShopBoostMergeGames: UIBase, IUIItem
    {
        [SerializeField]
        private TextMeshProUGUI warpNameText;

        [SerializeField]
        private Image warpIcon;

        [SerializeField, Space]
        private RectTransform itemRewardPricePlacer = default;
        
        [SerializeField]
        private TextMeshProUGUI descriptionText;

        [SerializeField]
        private Button buyButton = default;

        [SerializeField]
        private RectTransform itemGemPricePlacer;


        [SerializeField, SoundMixerSelector(SoundMixer.UI)]
        private int soundOnBuyClick = 12;

        private DataTimeWarp warp;

        private IPrice priceInfo;

        private IUIItem priceViewRewardItem;

        private IUIItem priceViewGemItem;

        /// <summary>
        /// Stored as long but exposed as int; it is set only through the int setter here, so the
        /// getter's cast returns the same value.
        /// </summary>
        private long id = -1;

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
                return UIItemType.ItemShopBoost;
            }
        }


        public void DestroySelf()
        {
            Destroy(this.gameObject);
        }

        public void Initialize(object[] parameters)
        {
            warp = parameters.Get<DataTimeWarp>(0);
            
            buyButton.onClick.AddListener(TweenBuyButton);

            // Subscribes the parameterless overload, which redraws from the stored warp.
            warp.OnChangedItem += UpdateItem;

            UpdateItem(warp);
        }

        void UpdateItem()
        {
            UpdateItem(warp);
        }


        IUIItem CreatePriceView(IPrice _price, IPayer payer, RectTransform parent, bool button)
        {
            IUIItem item;

            // The gem price uses the button-style boost shop view; the reward uses the get-boost
            // view.
            if (button)
            {
                item = ExtensionMethods.Create(UIItemType.ItemPriceViewBoostShop, parent, _price, payer);
            }
            else
            {
                item = ExtensionMethods.Create(UIItemType.ItemPriceViewGetBoost, parent, _price, payer);
            }

            return item;
        }


        void OnDestroy()
        {
            if (warp != null)
            {
                warp.OnChangedItem -= UpdateItem;
            }
        }


        public void UpdateItem(DataTimeWarp newWarp)
        {
            warp = newWarp;

            if (warp != null)
            {
                IPrice _gemPrice = warp.Reference.Price;
                IPrice _rewardPrice = warp.Reference.Reward;

                var icon = ResourcesLoader.Load<Sprite>(warp.Reference.Icon);

                if (warpIcon != null && icon != null)
                {
                    warpIcon.sprite = icon;
                }

                if (warpNameText != null)
                {
                    warpNameText.text = warp.Reference.Name.Translate();
                }


                if (descriptionText != null)
                {
                    descriptionText.text = warp.Reference.Description.Translate();
                }

                // A missing price only logs an error; the other price view is still updated.
                if (_gemPrice != null)
                {
                    UpdatePriceView(_gemPrice, ref priceViewGemItem, itemGemPricePlacer, true);
                }
                else
                {
                    Debug.LogError("Can not get gem price for" + warp.Id + "! Gem Price is Null");
                }

                if (_rewardPrice != null)
                {
                    UpdatePriceView(_rewardPrice, ref priceViewRewardItem, itemRewardPricePlacer, false);
                }
                else
                {
                    Debug.LogError("Can not get gold price for" + warp.Id + "! Reward Price is Null");
                }
            }
        }

        void UpdatePriceView(IPrice newPrice, ref IUIItem itemContainer, RectTransform placer, bool button)
        {
            // The first call creates the view and stores it through the ref field. Later calls
            // cast it to ItemPriceViewMergeGames and pass the new price, so the created item must
            // be of that type.
            if (itemContainer == null)
            {
                itemContainer = CreatePriceView(newPrice, Payer, placer, button);
            }
            else
            {
                ((ItemPriceViewMergeGames)itemContainer).UpdateItem(newPrice);
            }
        }

        void TweenBuyButton()
        {
            // The pulse runs once in ping-pong mode with OnBuyClick as its callback, while the
            // click sound plays right away.
            buyButton.transform.TweenScale(OnBuyClick, TweenMode.PingPong, 1);

            this.Instance<ISounds>(StaticType.Sounds).Play(soundOnBuyClick);
        }


        void OnBuyClick()
        {
            var _price = warp.Reference.Price;

            // If the Payer can pay, the purchase is requested and the congratulation page opens
            // with the reward, with BoostShop as the page to return to; the card then redraws.
            // Otherwise the gem shop opens with the same return page.
            if (_price.Check(Payer))
            {
                StaticType.UI.Reaction(Message.ItemShopBuy, ReferenceType.TimeWarps, warp.ReferenceId);

                StaticType.UI.Reaction(Message.SetPage, Page.CongratulationBoost, warp.Reference.Reward, Page.BoostShop);

                UpdateItem(warp);
            }
            else
            {
                StaticType.UI.Reaction(Message.SetPage, Page.GemShop, Page.BoostShop);
            }
        }

        public void Move(int index)
        {
        }
    }
}
