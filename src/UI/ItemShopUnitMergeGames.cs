/*
 * Shows one unit in the shop. The name stays masked until a unit is owned, and the icon uses its
 * hidden variant until the level requirement is met or a unit is owned. The row also has a sale
 * badge, an earnings view and a buy area. The buy area holds either a price view or a requirement
 * view, and UpdateButton swaps between them, using isPriceButton to remember which kind is
 * currently live. Redraws come from the unit's change event and the resource collection's change
 * event; the resource subscription is dropped on disable and added again on enable. A click passes
 * OnBuyClick to a scale tween, which either sends a purchase, shows the no-free-slot caption or
 * opens the gem shop.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemShopUnitMergeGames : UIBase, IUIItem
    {
        [SerializeField]
        TextMeshProUGUI unitName;

        [SerializeField]
        Image unitIcon;

        [SerializeField]
        TextMeshProUGUI saleText;

        [SerializeField]
        RectTransform saleIcon;

        [SerializeField]
        RectTransform charactersPlacer;

        [Space]
        [SerializeField]
        Button buttonBuy;

        [SerializeField]
        Image btnBackImage;

        [SerializeField]
        Sprite imgGoldPriceButton;

        [SerializeField]
        Sprite imgGemPriceButton;

        [SerializeField]
        Sprite imgADSPriceButton;

        [SerializeField]
        Sprite imgUnavailableButton;

        [SerializeField]
        RectTransform buyButtonPlacer;

        [SerializeField]
        Image imageRequirement;

        [SerializeField]
        Image backImage;

        [SerializeField]
        private TextMeshProUGUI levelText;

        private DataUnit unitData;
        private DataSlots dataSlots;
        private string saleIconPath = string.Empty;
        private string unitIconPath = string.Empty;
        private long id = -1;
        private RequirementUnitLevel requirement;
        private DataResources dataResources;
        private IPrice priceInfo;
        /// <summary>
        /// Views created under charactersPlacer for the unit's characteristics; UpdateCharacters
        /// builds them.
        /// </summary>
        private List<IUIItem> charDescriptors;
        /// <summary>
        /// The view currently in buyButtonPlacer, either a price view or a requirement view.
        /// isPriceButton starts true, so the first draw of either kind creates a view without
        /// destroying anything.
        /// </summary>
        private IUIItem buttonBuyItem;
        private bool isPriceButton = true;
        /// <summary>
        /// Becomes true once the real earnings view has replaced the placeholder.
        /// </summary>
        bool charsIsRedrawn;
        /// <summary>
        /// Window callbacks taken from Initialize's parameters and invoked by OnBuyClick.
        /// </summary>
        WindowShopMergeGame.ShowNoSlotCaptionDelegate onShowDelegate;
        WindowShopMergeGame.OpenGemShopWindow OpenGemShopWindow;
        /// <summary>
        /// Activates the item only when its world rect overlaps parentRect vertically.
        /// GetWorldCorners returns bottom-left, top-left, top-right and bottom-right, so index 0
        /// gives the bottom y and index 2 gives the top y. For example, an item spanning y 100 to
        /// 200 against a scroll area spanning 0 to 150 overlaps (0 &lt;= 200 and 150 &gt;= 100) and
        /// stays active; against a scroll area spanning 250 to 400 it is hidden. Horizontal
        /// position is ignored.
        /// </summary>
        public void SetVisibleInRect(RectTransform parentRect)
        {
            Vector3[] itemCorners = new Vector3[4];
            rectTransform.GetWorldCorners(itemCorners);

            Vector3[] scrollCorners = new Vector3[4];
            parentRect.GetWorldCorners(scrollCorners);

            gameObject.SetActive(scrollCorners[0].y <= itemCorners[2].y && scrollCorners[2].y >= itemCorners[0].y);
        }

        /// <summary>
        /// Outlines the item's world rect in green in the Scene view by drawing its four edges.
        /// </summary>
        private void OnDrawGizmos()
        {
            Vector3[] corners = new Vector3[4];
            this.rectTransform.GetWorldCorners(corners);
            Debug.DrawLine(corners[0], corners[1], Color.green);
            Debug.DrawLine(corners[1], corners[2], Color.green);
            Debug.DrawLine(corners[2], corners[3], Color.green);
            Debug.DrawLine(corners[3], corners[0], Color.green);
        }

        public int ID
        {
            get { return (int)this.id; }
            set { this.id = value; }
        }

        public UIItemType ItemType
        {
            get
            {
                return UIItemType.ItemShopUnit;
            }
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Expects the DataUnit, the no-slot caption delegate and the gem-shop delegate among the
        /// parameters. The id is taken from the unit's BuyNumber. unitData must be set before the
        /// first UpdateItem, which dereferences it.
        /// </summary>
        public void Initialize(object[] parameters)
        {
            this.unitData = parameters.Get<DataUnit>(0);

            this.unitData.OnChangedItem += UpdateItem;

            this.dataSlots = this.GetDatas<DataSlots>(ReferenceType.Slots);
            this.onShowDelegate = parameters.Get<WindowShopMergeGame.ShowNoSlotCaptionDelegate>(0);
            this.OpenGemShopWindow = parameters.Get<WindowShopMergeGame.OpenGemShopWindow>(0);
            this.id = this.unitData.BuyNumber;
            UpdateItem();
            this.buttonBuy.onClick.AddListener(this.TweenBuyButton);
            UpdateCharacters();
            // OnEnable subscribes only when dataResources is already set, so this is where the
            // first resource subscription is made.
            if (this.dataResources == null)
                this.dataResources = ExtensionsBase.GetDatas<DataResources>(ReferenceType.Resources);
            this.dataResources.OnChangedCollection += UpdateItem;
        }

        /// <summary>
        /// Adds the resource subscription again after a disable and redraws, because resource
        /// changes made while disabled did not reach this item. The unitData check skips the redraw
        /// before Initialize.
        /// </summary>
        private void OnEnable()
        {
            if (this.dataResources != null)
            {
                this.dataResources.OnChangedCollection += UpdateItem;
            }

            if (this.unitData!= null)
            {
                UpdateItem();
            }
        }

        private void OnDisable()
        {
            if (this.dataResources != null)
            {
                this.dataResources.OnChangedCollection -= UpdateItem;
            }
        }

        /// <summary>
        /// On the first call, builds a placeholder earnings view with value 0 marked inactive.
        /// Because charsIsRedrawn is still false, it then destroys that view and adds the real one
        /// from the unit's Earning setting. Later calls find charsIsRedrawn true and change
        /// nothing, so redraws do not refresh the earnings value.
        /// </summary>
        void UpdateCharacters()
        {
            if (charDescriptors == null)
            {
                charDescriptors = new List<IUIItem>();
                charDescriptors.Add(CreateCharacterView("character_earning".Translate(), 0, true));
                charsIsRedrawn = false;
            }
            if (!charsIsRedrawn)
            {
                if (charDescriptors != null)
                {
                    foreach (IUIItem character in charDescriptors)
                    {
                        character.DestroySelf();
                    }
                    charDescriptors.Clear();
                }

                charDescriptors.Add(CreateCharacterView("character_earning".Translate(), unitData.Reference.Settings[SettingName.Earning].current));
                charsIsRedrawn = true;
            }
        }
        /// <summary>
        /// Creates an earnings view under charactersPlacer with a suffix made of "/" and the
        /// translated label_sec key.
        /// </summary>
        private IUIItem CreateCharacterView(string charLabel, float charValue, bool isUnactive = false)
        {
            var charItem = ExtensionMethods.Create(UIItemType.ItemEarningView, charactersPlacer, charLabel, charValue, isUnactive, "/" + "label_sec".Translate());
            return charItem;
        }

        /// <summary>
        /// Chooses the button background by resource id. Gems always get the gem sprite. Gold gets
        /// the gold sprite when the payer passes the check and the unavailable sprite when it does
        /// not. Every other id gets the ads sprite.
        /// </summary>
        private void UpdateButtonIcon(IPrice _price)
        {
            if (_price.ResourceId == "resources.gems")
            {
                btnBackImage.sprite = imgGemPriceButton;
            }
            else if (_price.ResourceId == "resources.gold")
            {
                if (_price.Check(this.Payer))
                {
                    btnBackImage.sprite = imgGoldPriceButton;
                }
                else
                {
                    btnBackImage.sprite = imgUnavailableButton;
                }
            }
            else
            {
                btnBackImage.sprite = imgADSPriceButton;
            }
        }

        /// <summary>
        /// Chooses the price view kind by the same resource ids, with any id other than gold or
        /// gems getting the ads view, then sets the matching background.
        /// </summary>
        private IUIItem CreateButtonBuy(IPrice _price, IPayer payer, RectTransform parent)
        {
            IUIItem uiItem;

            if (_price.ResourceId == "resources.gold")
            {
                uiItem = ExtensionMethods.Create(UIItemType.ItemPriceViewUnit, parent, _price, payer);
            }
            else if (_price.ResourceId == "resources.gems")
            {
                uiItem = ExtensionMethods.Create(UIItemType.ItemPriceViewUnitGem, parent, _price, payer);
            }
            else
            {
                uiItem = ExtensionMethods.Create(UIItemType.ItemPriceViewUnitADS, parent, _price, payer);
            }

            UpdateButtonIcon(_price);
            return uiItem;
        }

        private IUIItem CreateButtonRequirement(RequirementUnitLevel _requirement, IPayer _payer, RectTransform _buyButtonPlacer)
        {
            IUIItem uiItem = ExtensionMethods.Create(UIItemType.ItemRequirement, _buyButtonPlacer, _requirement, _payer);
            return uiItem;
        }

        private void OnDestroy()
        {
            if (this.unitData != null)
            {
                this.unitData.OnChangedItem -= UpdateItem;
            }

            if (this.dataResources != null)
            {
                this.dataResources.OnChangedCollection -= UpdateItem;
            }
        }

        /// <summary>
        /// Reads the price for the current payer and the level requirement; UpdateButton and
        /// OnBuyClick reuse both stored values.
        /// </summary>
        public void UpdateItem()
        {
            priceInfo = unitData.Reference.GetPrice(Payer);
            requirement = unitData.Reference.Requrement;

            if (levelText != null)
            {
                levelText.text = unitData.Reference.Level.ToString();
            }

            if (unitName != null)
            {
                // An OwnNumber of 0 hides the real name behind a fixed mask.
                if (this.unitData.OwnNumber == 0)
                {
                    unitName.text = "??????";
                }
                else
                {
                    unitName.text = unitData.Reference.Name.Translate();
                }
            }

            Sprite resource;
            // Shows the slot icon once the requirement is met or at least one unit is owned;
            // otherwise shows the hidden icon.
            if (requirement.Check(this.Payer) || this.unitData.OwnNumber > 0)
            {
                resource = ResourcesLoader.Load<Sprite>(unitData.Reference.GetIcon("slot", string.Empty));
            }
            else
            {
                 resource = ResourcesLoader.Load<Sprite>(unitData.Reference.GetIcon("hidden", string.Empty));
            }

            if (resource != null)
            {
                unitIcon.sprite = resource;
            }

            // The background is shown only for owned units. If the slot icon fails to load, the
            // previous background sprite is kept.
            backImage.enabled = this.unitData.OwnNumber > 0;
            backImage.sprite = this.ResourcesLoader.Load<Sprite>(this.unitData.Reference.GetIcon("slot", string.Empty)) ?? backImage.sprite;

            this.saleIcon.gameObject.SetActive(!this.unitData.Bonus.IsNullOrEmpty());

            if (!this.unitData.Bonus.IsNullOrEmpty() && this.saleText != null)
            {
                this.saleText.text = this.unitData.Bonus;
            }

            // Ads prices count as affordable for the button state without calling Check.
            UpdateButton(priceInfo.ResourceId == "resources.ads" || priceInfo.Check(this.Payer));

            UpdateCharacters();
        }

        /// <summary>
        /// When the requirement is met, a price view is wanted: an existing price view is updated
        /// in place, while a requirement view is destroyed and replaced. When the requirement is
        /// not met, the same happens the other way round. The casts in the update paths depend on
        /// isPriceButton matching the live view's type.
        /// </summary>
        private void UpdateButton(bool priceCheck)
        {
            if (requirement.Check(this.Payer))
            {
                if (buttonBuyItem == null || !isPriceButton)
                {
                    if (!isPriceButton && buttonBuyItem != null)
                    {
                        buttonBuyItem.DestroySelf();
                        buttonBuyItem = null;
                    }

                    buttonBuyItem = CreateButtonBuy(this.priceInfo, this.Payer, this.buyButtonPlacer);
                }
                else
                {
                    ((ItemPriceViewMergeGames)buttonBuyItem).UpdateItem(priceInfo);
                    UpdateButtonIcon(priceInfo);
                }

                // && binds tighter than ||, so this reads as (price set and affordable) or gem
                // price. An unaffordable gem price stays clickable so that OnBuyClick can open the
                // gem shop.
                buttonBuy.interactable = priceInfo != null && priceCheck || priceInfo.ResourceId == "resources.gems";
                isPriceButton = true;
            }
            else
            {
                buttonBuy.interactable = false;

                if (buttonBuyItem == null || isPriceButton)
                {
                    if (isPriceButton && buttonBuyItem != null)
                    {
                        buttonBuyItem.DestroySelf();
                        buttonBuyItem = null;
                    }
                    buttonBuyItem = CreateButtonRequirement(requirement, Payer, buyButtonPlacer);
                }
                else
                {
                    ((ItemRequirementViewMergeGames)buttonBuyItem).UpdateItem(requirement);
                }

                // Uses Unity's implicit bool check, so nothing is loaded when no requirement image
                // is assigned.
                if (imageRequirement)
                {
                    Sprite resource = ResourcesLoader.Load<Sprite>(requirement.Icon);

                    if (resource != null)
                    {
                        imageRequirement.sprite = resource;
                    }
                }
                isPriceButton = false;
            }
        }

        private void TweenBuyButton()
        {
            // Passes OnBuyClick as the callback to the ping-pong scale tween.
            this.buttonBuy.transform.TweenScale(OnBuyClick, TweenMode.PingPong, 1);
        }

        /// <summary>
        /// If the payer can afford the price, the unit is bought only when DataSlots has a free
        /// slot; otherwise the window's no-slot caption is shown. An unaffordable gem price opens
        /// the gem shop, and any other unaffordable price does nothing.
        /// </summary>
        private void OnBuyClick()
        {
            if (priceInfo.Check(this.Payer))
            {
                if (this.dataSlots.GetFree() != null)
                {
                    ExtensionsBase.Reaction(StaticType.UI, Message.ItemShopBuy, ReferenceType.Units, this.unitData.ReferenceId);
                    UpdateItem();
                }
                else
                {
                    onShowDelegate();
                }
            }
            else if (priceInfo.ResourceId == "resources.gems")
            {
                OpenGemShopWindow();
            }
        }

        public void Move(int index)
        {
            throw new System.NotImplementedException();
        }
    }
}
