/*
 * A shop tile for one shop entity that shows its title, icon, lock, price and purchase state, and
 * forwards clicks, buys and selections as messages. Initialize copies the entity's ID, title, icon
 * and type, places the tile horizontally and subscribes the UI hub to its events.
 * SetShopItemStateIcon hides the state elements and then turns on those for the entity's current
 * state, checking the profile's credits for priced items. A click within doubleClickTime of the
 * previous one also sends a double-click message before the normal click message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    [Serializable]
    public class ItemShop : UIBase, IItemShop, IUIItem, ISender
    {
        [SerializeField] private int id;
        [SerializeField] private Text title;
        [SerializeField] private Image icon;
        [SerializeField] private GameObject iconLocked;
        [SerializeField] private GameObject iconSelected;
        [SerializeField] private GameObject iconBorder;
        [SerializeField] private GameObject iconNewOpen;
        [SerializeField] private Text price;
        [SerializeField] private GameObject iconNonMoney;
        [SerializeField] private GameObject iconBuy;
        [SerializeField] private Button buttonBuy;
        [SerializeField] private GameObject iconBought;
        [SerializeField] private Text level;
        ItemShopType itemType;
        
        private bool isScroolItem;
        /// <summary>
        /// Set while the double-click window after a first click is open.
        /// </summary>
        private bool clicked;
        /// <summary>
        /// Seconds within which a second click counts as a double click.
        /// </summary>
        [SerializeField] float doubleClickTime = 0.5f;

        List<ISubscriber> subscribers = new List<ISubscriber>();

        #region IUIItem
        public UIItemType ItemType { get => UIItemType.ItemShop; }

        public bool IsScroolItem { get => isScroolItem; set => isScroolItem = value; }

        #endregion

        #region IShop
        public int ID { get => id; set => id = value; }
        /// <summary>
        /// Name maps to the Unity object name, which the Description setter also changes.
        /// </summary>
        public string Name { get => name; set => name = value; }

        public ItemShopType ItemShopType { get => itemType; set => itemType = value; }

        public void Active(bool enable)
        {
            gameObject.SetActive(enable);
        }
        #endregion

        #region ISender
        public string Description { get { return $"[ItemShop] {rectTransform.GetName()}"; }  set { name = value; } }
        
        /// <summary>
        /// Recreates the list when it is null before returning it.
        /// </summary>
        public List<ISubscriber> Subscribers { get { if (subscribers == null) { subscribers = new List<ISubscriber>(); } return subscribers; } }
        # endregion
        #region UIRegion
        public void AddSubscriber(ISubscriber subscribers)
        {
            if (this.subscribers.Contains(subscribers))
            {
                return;
            }
            this.subscribers.Add(subscribers);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }
        #endregion

        #region IUIItem
        public void Initialize(params object[] parameters)
        {
            Init(
                parameters.Get<int>(0),
                parameters.Get<IShopEntity>(0)
            );
        }

        /// <summary>
        /// Tiles run left to right with a 12-unit gap. With a Width of 100, index 2 sits at x =
        /// 224.
        /// </summary>
        public void Move(int index)
        {
            Vector3 v = Vector3.zero;
            v.x = index * (Width + 12);
            rectTransform.anchoredPosition = v;
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// The item must be non-null, since its fields are read directly.
        /// </summary>
        void Init(int index, IShopEntity item)
        {
            Move(index);
            id = item.ID;
            title.text = item.Title.Translate();
            icon.sprite = ResourcesLoader.Load<Sprite>($"Textures/ShopItems/{item.Icon}");
            ItemShopType = item.ItemShopType;

            // Subscribes the UI hub so clicks, buys and selections reach it; AddSubscriber ignores
            // repeats.
            AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
        }
        #endregion

        #region IShopBehaviour
        /// <summary>
        /// Hides the state elements and clears the price. The new marker and the level text are not
        /// touched, so they keep their last values.
        /// </summary>
        public void ResetIcons()
        {
            iconLocked.SetActive(false);
            iconSelected.SetActive(false);
            iconBought.SetActive(false);
            iconNonMoney.SetActive(false);
            iconBuy.SetActive(false);
            iconBorder.SetActive(false);
            price.text = string.Empty;
            buttonBuy.gameObject.SetActive(false);
        }

        public void SetShopItemStateIcon(IShopEntity entity)
        {
            ResetIcons();

            // The new marker is only switched on here; ResetNewStatus turns it off.
            if(entity.IsNew)
            {
                iconNewOpen.SetActive(true);
            }

            // A state not listed here leaves every state element hidden.
            switch (entity.State)
            {
                case ItemShopState.Locked:
                    iconLocked.SetActive(true);
                    // Locked items show their required level and their price. The buy button stays
                    // disabled because GetPrice enables it only for Priced.
                    level.text = entity.Level.ToString();
                    GetPrice(entity);
                    break;
                case ItemShopState.Priced:
                    GetPrice(entity);
                    break;
                case  ItemShopState.Selected:
                    iconSelected.SetActive(true);
                    break;
                case ItemShopState.Available:
                    price.text = "iSelect".Translate();
                    iconBought.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Shows the buy button in every case and enables it only when the state is Priced and
        /// credits cover the cost. For example, 500 credits against a cost of 600 shows the price
        /// with the no-money icon and a disabled button.
        /// </summary>
        private void GetPrice(IShopEntity entity)
        {
            int money = ExtensionsBase.Instance<IProfile>(StaticType.Profile).Credits;
            if (!buttonBuy.gameObject.activeSelf) buttonBuy.gameObject.SetActive(true);
            if (money >= (int)entity.Cost && entity.State == ItemShopState.Priced)
            {
                buttonBuy.enabled = true;
                buttonBuy.interactable = true;
                price.text = $"{entity.Cost.ToString()} {"iui".Translate()}";
                if (!iconBuy.gameObject.activeSelf)
                {
                    iconBuy.SetActive(true);
                }
            }
            else
            {
                buttonBuy.enabled = false;
                buttonBuy.interactable = false;
                price.text = $"{entity.Cost.ToString()} {"iui".Translate()}";
                if (!iconNonMoney.gameObject.activeSelf)
                {
                    iconNonMoney.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Every click sends ItemShopClick, and a click while clicked is true also sends
        /// ItemDoubleClick first. A first click on an active tile starts the timer. A second click
        /// clears the flag, so a third click opens a new window.
        /// </summary>
        public void OnClick()
        {
            if (clicked)
            {
                Event(Message.ItemDoubleClick, new object[] { this });
                Debug.Log("[ItmShop] DoubleClick! + "+ name);
            }
                
            if (gameObject.activeSelf && !clicked)
            {
                StartCoroutine(DoubleClickFind());
            } 
            else
            {
                StopCoroutine(DoubleClickFind());
                clicked = false;
            }
            
            Event(Message.ItemShopClick, new object[] { this });
        }

        /// <summary>
        /// Keeps clicked true for doubleClickTime seconds after the first click.
        /// </summary>
        IEnumerator DoubleClickFind()
        {
            clicked = true;
            yield return new WaitForSeconds(doubleClickTime);
            clicked = false;
        }

        public void Buy()
        {
            Event(Message.ItemShopBuy, new object[] { this });
        }

        public void Select()
        {
            Event(Message.ItemShopSelect, new object[] { this });
        }

        public void SetCurrentBorder(bool bordered)
        {
            iconBorder.SetActive(bordered);
        }

        public void ResetNewStatus()
        {
            iconNewOpen.SetActive(false);
        }

        /// <summary>
        /// Moves the tile to the front of its parent's child order.
        /// </summary>
        public void ToFirst()
        {
            gameObject.transform.SetAsFirstSibling();
        }
        #endregion
    }
}
