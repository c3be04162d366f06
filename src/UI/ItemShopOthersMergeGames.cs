/*
 * Shop card for one grade of a permanent bonus, showing the grade's name, level, icon and
 * description. Its state is owned, buyable or locked, depending on the player's current grade.
 * Initialize takes an exchange-window callback, the grade reference and the bonus data from its
 * parameters and draws once. It then subscribes UpdateItem to the bonus data and to the resource
 * collection, so state and affordability redraw when either changes; OnDestroy removes both
 * subscriptions. A buy press plays a scale pulse, then either requests the purchase or, if the
 * price cannot be paid, opens the exchange window.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemShopOthersMergeGames : UIBase, IUIItem
    {
        [SerializeField]
        private TextMeshProUGUI unitName;

        [SerializeField]
        private TextMeshProUGUI unitLevel;

        [SerializeField]
        private Image unitIcon;

        [SerializeField]
        private TextMeshProUGUI saleText;

        [SerializeField]
        private Image saleIcon;

        [SerializeField]
        private TextMeshProUGUI descriptionText;

        [SerializeField]
        private Button buttonBuy;

        [SerializeField]
        private RectTransform buttonContextPlacer;

        [SerializeField]
        private RectTransform imageLock;

        [SerializeField]
        private RectTransform imageOwned;

        [SerializeField]
        private TextMeshProUGUI ownedText;

        private ReferenceBonusGrade referenceGrade;

        private DataPermanentBonus bonusData;

        private IPrice priceInfo;

        private IUIItem buttonBuyItem;


        private DataResources dataResources;

        private string saleIconPath = string.Empty;

        private string unitIconPath = string.Empty;

        private string unitDescription = string.Empty;

        private long id = -1;

        private Vector3 bottomLeftCorner = Vector3.zero;
        private Vector3 topRightCorner = Vector3.zero;

        private WindowShopMergeGame.OpenExchangeWindowFromShop OpenExchangeWindow;

        #region Properties

        /// <summary>
        /// In the editor, outlines the card in green and overwrites the stored corners with
        /// world-space ones.
        /// </summary>
        private void OnDrawGizmos()
        {
            Vector3[] v = new Vector3[4];
            rectTransform.GetWorldCorners(v);

            // Unity returns corners as bottom-left, top-left, top-right and bottom-right, so v[0]
            // and v[2] are opposite corners.
            bottomLeftCorner = v[0];
            topRightCorner = v[2];

            Debug.DrawLine(v[0], v[1], Color.green);
            Debug.DrawLine(v[1], v[2], Color.green);
            Debug.DrawLine(v[2], v[3], Color.green);
            Debug.DrawLine(v[3], v[0], Color.green);

        }

        public void SetVisibleInRect(RectTransform parentRect)
        {
            Vector3[] v = new Vector3[4];
            rectTransform.GetWorldCorners(v);

            Vector3[] p = new Vector3[4];
            parentRect.GetWorldCorners(p);

            // Active only while the card and the parent overlap vertically. For example, a parent
            // spanning y 0 to 500 and a card at 520 to 600 gives 0 <= 600 but not 500 >= 520, so
            // the card is hidden. Horizontal position is not checked.
            gameObject.SetActive(p[0].y <= v[2].y && p[2].y >= v[0].y);

        }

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
                return UIItemType.ItemShopOthers;
            }
        }

        #endregion

        #region Functions
        public void DestroySelf()
        {
            Destroy(this.gameObject);
        }

        public void Initialize(object[] parameters)
        {
            Vector3[] v = new Vector3[4];
            // Stores local corners, unlike OnDrawGizmos, which writes world corners into the same
            // fields.
            rectTransform.GetLocalCorners(v);

            bottomLeftCorner = v[0];
            topRightCorner = v[2];

            OpenExchangeWindow = parameters.Get<WindowShopMergeGame.OpenExchangeWindowFromShop>(0);
            referenceGrade = parameters.Get<ReferenceBonusGrade>(0);
            bonusData = parameters.Get<DataPermanentBonus>(0);

            // The first draw runs before the subscriptions below, using the reference and data
            // just read.
            UpdateItem();

            unitIconPath = referenceGrade.Icon;

            unitDescription = referenceGrade.Description;

            bonusData.OnChangedItem += UpdateItem;

            buttonBuy.onClick.AddListener(TweenBuyButton);

            Sprite loadSprite;

            loadSprite = ResourcesLoader.Load<Sprite>(unitIconPath);

            if (loadSprite != null)
            {
                // The icon is set only if the sprite loads; otherwise the prefab icon stays.
                unitIcon.sprite = loadSprite;
            }


            if (descriptionText != null)
            {
                descriptionText.text = unitDescription.Translate();
            }


            if (ownedText != null)
            {
                ownedText.text = "lbl_owned".Translate();
            }

            if (dataResources == null)
            {
                // Resource data is fetched once. Its collection change event redraws the card, so
                // the buy button's affordability follows the player's resources.
                dataResources = ReferenceType.Resources.GetDatas<DataResources>();
            }

            dataResources.OnChangedCollection += UpdateItem;

            name = "ItemShopOthers[" + referenceGrade.Id.ToString() + "]";
        }


        IUIItem CreateButtonBuy(IPrice _price, IPayer payer, RectTransform parent)
        {
            IUIItem item = ExtensionMethods.Create(UIItemType.ItemPriceOthersView, parent, _price, payer);

            return item;
        }

        void OnDestroy()
        {
            if (dataResources != null)
            {
                dataResources.OnChangedCollection -= UpdateItem;
            }

            if (bonusData != null)
            {
                bonusData.OnChangedItem -= UpdateItem;
            }
        }


        public void UpdateItem()
        {
            priceInfo = referenceGrade.Price;

            if (unitName != null)
            {
                unitName.text = referenceGrade.Name.Translate();
            }


            if (unitLevel != null)
            {
                // For example, level 3 gives "(" followed by the translated c_lv text and "3)".
                unitLevel.text = "(" + "c_lv".Translate() + referenceGrade.Level + ")";
            }


            if (saleText != null)
            {
                saleText.text = "0%".Translate();
            }

            UpdateButton();
        }


        void UpdateButton()
        {
            // Grades at or below the owned grade show as owned, the next grade is buyable and any
            // higher grade is locked. For example, with Grade 2, levels 1 and 2 are owned, 3 is
            // buyable, and 4 and up are locked.
            if (referenceGrade.Level <= bonusData.Grade)
            {
                buttonBuy.gameObject.SetActive(false);
                imageOwned.gameObject.SetActive(true);
                imageLock.gameObject.SetActive(false);
            }
            else if (referenceGrade.Level == bonusData.Grade + 1)
            {
                imageOwned.gameObject.SetActive(false);
                imageLock.gameObject.SetActive(false);

                // Without a price, the buyable state hides the owned and lock images but leaves
                // the buy button as it was.
                if (priceInfo != null)
                {
                    // The price view is created once under buttonContextPlacer and later updated
                    // through a cast to ItemPriceViewMergeGames.
                    if (buttonBuyItem == null)
                    {
                        buttonBuyItem = CreateButtonBuy(priceInfo, Payer, buttonContextPlacer);
                    }
                    else
                    {
                        ((ItemPriceViewMergeGames)buttonBuyItem).UpdateItem(priceInfo);
                    }

                    buttonBuy.gameObject.SetActive(true);

                    // When the price can't be paid, the button stays visible but can't be pressed.
                    if (priceInfo.Check(Payer))
                    {
                        buttonBuy.interactable = true;
                    }
                    else
                    {
                        buttonBuy.interactable = false;
                    }
                }
            }
            else
            {
                buttonBuy.gameObject.SetActive(false);
                imageLock.gameObject.SetActive(true);
                imageOwned.gameObject.SetActive(false);
            }
        }

        void TweenBuyButton()
        {
            // The pulse runs once in ping-pong mode with OnBuyClick as its callback.
            buttonBuy.transform.TweenScale(OnBuyClick, TweenMode.PingPong, 1);
        }


        void OnBuyClick()
        {
            // The price is checked again at press time; if it can't be paid, the exchange-window
            // delegate from Initialize is called instead of buying.
            if (priceInfo.Check(Payer))
            {
                // Requests the purchase by the bonus data's reference id.
                StaticType.UI.Reaction(Message.ItemShopBuy, ReferenceType.PermatentBonuses, bonusData.ReferenceId);
            }
            else
            {
                OpenExchangeWindow();
            }
        }

        public void Move(int index)
        {
        }
        #endregion

    }
}
