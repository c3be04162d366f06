/*
 * Drives the shop window. It builds one item widget per available shop entity, shows only the
 * widgets of the selected tab's item type, and fills a detail panel whose buy, sell, set and
 * unlock buttons depend on the detailed entity's state and the profile's credits. The detailed
 * entity is kept on the shared item shop controller, so the detail buttons, double clicks and
 * incoming messages all act on whatever was last stored there. Reaction routes incoming messages,
 * and Event forwards outgoing ones to the subscribers added in Awake and Start. Buy, sell and
 * unlock do not change anything here; they only post ItemShopOperation with translated
 * confirmation texts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
using CyreLor.BOTS;

namespace CyreLor.UI
{    
    public class WindowShop : Window
    {
        /// <summary>
        /// Parent transform under which StartInstanceItems creates the item widgets.
        /// </summary>
        [SerializeField] private Transform itemsContainer;
        /// <summary>
        /// Bars for the detailed weapon's Damage, Cage and Scatter settings; FillCharacters writes
        /// the setting values straight into fillAmount, which Unity clamps to 0..1.
        /// </summary>
        [SerializeField] private Image detailItemDamage;
        [SerializeField] private Image detailItemCage;
        [SerializeField] private Image detailItemDispersion;
        [SerializeField] private Text detailItemDescription;
        [SerializeField] private Text detailItemTitle;
        /// <summary>
        /// ResetDetailedButtons hides all four buttons, and FillItemInformation then turns on only
        /// the ones the entity's state allows.
        /// </summary>
        [SerializeField] private Button detailItemBuy;
        [SerializeField] private Button detailItemSell;
        [SerializeField] private Button detailItemSet;
        [SerializeField] private Button detailItemUnlock;

        private Dictionary<ItemShopType, Transform> containers;
        /// <summary>
        /// Set by StartInstanceItems and by AfterHide; AfterShow refreshes the icons only when it
        /// is true.
        /// </summary>
        private bool itemsInited;

        /// <summary>
        /// Filled on first read of ItemsShop and holds widgets only for entities that were
        /// available at that moment.
        /// </summary>
        private List<IItemShop> itemsShop;
        private List<IShopTabs> shopTabs;
        /// <summary>
        /// Item type of the open tab; SetFilter shows only items of this type, and the full
        /// RefreshStatsIcons updates only their icons.
        /// </summary>
        private ItemShopType typeFilter = ItemShopType.ItemPrimary;
        /// <summary>
        /// Set by a SelectItem request, sent along with the SelectItem answer in
        /// SetDetailedShopEntity, and cleared right after that.
        /// </summary>
        private bool fromEquipment;
        /// <summary>
        /// Decides whether the Empty item is visible; a SelectItem request sets it and
        /// OnClickReturn clears it.
        /// </summary>
        private bool emptyAwailable;

        private List<ISubscriber> subscribers = new List<ISubscriber>();

        /// <summary>
        /// The first read creates all widgets, which also posts ShopInited; every later read
        /// returns the same list.
        /// </summary>
        private List<IItemShop> ItemsShop
        {
            get
            {
                if (itemsShop == null)
                {
                    StartInstanceItems(StaticType.Entities.Instance<IEntitiesContainer>().ShopEntities);                  
                }                

                return itemsShop;
            }
        }


        /// <summary>
        /// Linear search that returns the first tab of the given type, or logs an error and returns
        /// null. It reads the shopTabs field directly, so the list must already exist.
        /// </summary>
        private IShopTabs GetShopTab(ItemShopType itemType)
        {
            for (int i = 0; i < shopTabs.Count; i++)
            {
                if (shopTabs[i].ItemType == itemType)
                {
                    return shopTabs[i];
                }
            }

            Debug.LogError("[Window shop] Try to get NonExistence Tab by type " + itemType);
            return null;
        }

        /// <summary>
        /// Created empty on first read; Awake then fills it with the child tabs.
        /// </summary>
        public List<IShopTabs> ShopTabs
        {
            get
            {
                if (shopTabs == null)
                {
                    shopTabs = new List<IShopTabs>();                    
                }

                return shopTabs;
            }

            set
            {
                shopTabs = value;
            }
        }

        /// <summary>
        /// Leaves only the matching tab clickable; for example, a request for ItemPrimary disables
        /// every other tab.
        /// </summary>
        private void SetInteractableTab(ItemShopType type)
        {
            for (int i = 0; i < ShopTabs.Count; i++)
            {
                ShopTabs[i].SetEnabled(ShopTabs[i].ItemType == type);
            }
        }

        /// <summary>
        /// Turns every tab on or off; AfterHide calls it with true to undo the single-tab lock set
        /// by a SelectItem request.
        /// </summary>
        private void SetInteractableTab(bool state = true)
        {
            for (int i = 0; i < ShopTabs.Count; i++)
            {
                ShopTabs[i].SetEnabled(state);
            }
        }

        /// <summary>
        /// Shows the items of typeFilter and hides all others. The Empty item ignores the tab: it
        /// follows emptyAwailable and also gets ToFirst.
        /// </summary>
        private void SetFilter()
        {
            IShopEntity entity = null;
            IItemShop item = null;
            for (int i = 0; i < ItemsShop.Count; ++i)
            {
                item = ItemsShop[i];
                entity = StaticType.Entities.Instance<IEntitiesContainer>().GetShopEntityByID(item.ID);
                if (item.ItemShopType == ItemShopType.Empty)
                {
                    item.Active(emptyAwailable);
                    item.ToFirst();
                }
                else
                {
                    item.Active(item.ItemShopType == typeFilter);
                }                
            }
        }

        private void CollapseAll()
        {
            for (int i = 0; i < ShopTabs.Count; i++)
            {
                ShopTabs[i].Collapse();
            }
        }

        /// <summary>
        /// Makes the given entity the detailed one and rebuilds the panel from it. A null entity
        /// leaves both the panel and the controller unchanged. Viewing an entity clears its IsNew
        /// flag.
        /// </summary>
        private void FillItemInformation(IShopEntity entity)
        {
            if (entity == null)
            {
                return;
            }

            if (entity.IsNew)
            {
                entity.IsNew = false;
            }

            // Stored first because the switch and FillCharacters below read the entity back from
            // the controller.
            StaticType.ItemShopController.Instance<IItemShopController>().DetailedEntity = entity;

            ResetDetailedButtons();

            // For a non-empty entity, the state chooses the buttons. For example, a Priced entity
            // costing 500 shows Buy with 600 credits but no button at all with 300 credits.
            if (entity.ItemShopType != ItemShopType.Empty)
            {
                switch (StaticType.ItemShopController.Instance<IItemShopController>().DetailedEntity.State)
                {
                    case ItemShopState.Available:
                        // Set always shows; Sell shows only when Cost fits within the credits.
                        if (StaticType.ItemShopController.Instance<IItemShopController>().DetailedEntity.Cost <= StaticType.Profile.Instance<IProfile>().Credits)
                        {
                            detailItemSell.gameObject.SetActive(true);
                        }

                        detailItemSet.gameObject.SetActive(true);
                        break;
                    case ItemShopState.Locked:
                        detailItemUnlock.gameObject.SetActive(true);
                        break;
                    case ItemShopState.Priced:
                        if (StaticType.ItemShopController.Instance<IItemShopController>().DetailedEntity.Cost <= StaticType.Profile.Instance<IProfile>().Credits)
                        {
                            detailItemBuy.gameObject.SetActive(true);
                        }

                        break;
                    case ItemShopState.Selected:
                        detailItemSell.gameObject.SetActive(true);
                        detailItemSet.gameObject.SetActive(false);
                        break;
                    case ItemShopState.Empty:
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // The Empty entity only offers Set.
                detailItemSet.gameObject.SetActive(true);
            }

            detailItemDescription.text = entity.Description.Translate();
            detailItemTitle.text = entity.Title.Translate();
            FillCharacters(StaticType.ItemShopController.Instance<IItemShopController>().DetailedEntity);
        }

        /// <summary>
        /// Finds the weapon by the shop entity's ID. A negative weapon ID leaves the bars showing
        /// the previous item's values.
        /// </summary>
        private void FillCharacters(IShopEntity detailedEntity)
        {
            IWeaponEntity weapon = StaticType.Entities.Instance<IEntitiesContainer>().GetWeaponByID(detailedEntity.ID);
            if (weapon.ID >= 0)
            {
                detailItemDamage.fillAmount = weapon.Settings[SettingName.Damage];
                detailItemCage.fillAmount = weapon.Settings[SettingName.Cage];
                detailItemDispersion.fillAmount = weapon.Settings[SettingName.Scatter];
            }
        }

        private void ResetDetailedButtons()
        {
            detailItemBuy.gameObject.SetActive(false);
            detailItemSell.gameObject.SetActive(false);
            detailItemSet.gameObject.SetActive(false);
            detailItemUnlock.gameObject.SetActive(false);
        }

        /// <summary>
        /// Posts the buy request only when IsBuyAvailable is true; otherwise the click does
        /// nothing.
        /// </summary>
        public void BuyDetailedShopEntity()
        {
            if (StaticType.ItemShopController.Instance<IItemShopController>().DetailedEntity.IsBuyAvailable())
            {
                Event(Message.ItemShopOperation,
                      StaticType.ItemShopController.Instance<IItemShopController>().DetailedEntity,
                      ItemOperationType.Buy,
                      "iBuySure".Translate(),
                      "iBuySureText".Translate());
            }
        }

        public void SellDetailedShopEntity()
        {
            Event(Message.ItemShopOperation,
                  StaticType.ItemShopController.Instance<IItemShopController>().DetailedEntity,
                  ItemOperationType.Sell,
                  "iSellSure".Translate(),
                  "iSellSureText".Translate());
        }

        /// <summary>
        /// Equips without asking for confirmation. It sends three messages in order: the Set
        /// operation, the SelectItem answer carrying fromEquipment, and WeaponChase with the
        /// entity's ID, type, slot and 0.
        /// </summary>
        public void SetDetailedShopEntity()
        {
            IShopEntity entity = StaticType.ItemShopController.Instance<IItemShopController>().DetailedEntity;

            Event(Message.ItemShopOperation, true, entity, ItemOperationType.Set, true);

            Event(Message.SelectItem, MessageType.Answer, entity, fromEquipment);

            Event(Message.WeaponChase, entity.ID, entity.ItemShopType, entity.Slot, 0);

            fromEquipment = false;
        }

        /// <summary>
        /// Only a Locked entity posts the unlock request.
        /// </summary>
        public void UnlockDetailedShopEntity()
        {
            if (StaticType.ItemShopController.Instance<IItemShopController>().DetailedEntity.State == ItemShopState.Locked)
            {
                Event(Message.ItemShopOperation,
                      StaticType.ItemShopController.Instance<IItemShopController>().DetailedEntity,
                      ItemOperationType.Unlock,
                      "iUnlockSure".Translate(),
                      "iUnlockSureText".Translate());
            }
        }

        /// <summary>
        /// Runs the default action for the entity's state: Available sets, Priced buys, Locked
        /// unlocks, and any other state does nothing. The entity becomes the detailed one in every
        /// case, but the panel is not refilled here.
        /// </summary>
        private void DoubleClickReaction(IItemShop item)
        {
            StaticType.ItemShopController.Instance<IItemShopController>().DetailedEntity = StaticType.Entities.Instance<IEntitiesContainer>().GetShopEntityByID(item.ID);

            switch (StaticType.ItemShopController.Instance<IItemShopController>().DetailedEntity.State)
            {                
                case ItemShopState.Available:                    
                    SetDetailedShopEntity();
                    break;
                case ItemShopState.Priced:
                    BuyDetailedShopEntity();
                    break;
                case ItemShopState.Locked:
                    UnlockDetailedShopEntity();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Linear search by ID that logs an error and returns null when no widget matches, for
        /// example for an entity that was unavailable when the widgets were built.
        /// </summary>
        private IItemShop GetItemShop(int ID)
        {
            for (int i = 0; i < ItemsShop.Count; i++)
            {
                if (ItemsShop[i].ID == ID)
                {
                    return ItemsShop[i];
                }
            }

            Debug.LogError("[WindowShop] The system try to get unknown shop item by ID " + ID);
            return null;
        }

        /// <summary>
        /// Posts a buy request for the item's entity without the IsBuyAvailable check. A true
        /// result only means the request was sent.
        /// </summary>
        private bool BuyItem(IItemShop item)
        {
            if (item != null)
            {
                Event(Message.ItemShopOperation,
                      StaticType.Entities.Instance<IEntitiesContainer>().GetShopEntityByID(item.ID),
                      ItemOperationType.Buy,
                      "iBuySure".Translate(),
                      "iBuySureText".Translate());

                return true;
            }
            else
            {
                Debug.Log("[Window Shop] item is empty for Buy process!");
                return false;
            }
        }

        public void OnClickReturn()
        {
            Event(Message.ToHangar);
            emptyAwailable = false;
        }

        private void SetBorder(int itemID)
        {
            for (int i = 0; i < ItemsShop.Count; i++)
            {
                ItemsShop[i].SetCurrentBorder(ItemsShop[i].ID == itemID);
            }
        }

        /// <summary>
        /// Asks subscribers to refresh the shop stats, then updates only this item's state icon
        /// from its entity.
        /// </summary>
        private void RefreshStatsIcons(IItemShop item)
        {
            Event(Message.RefreshShopItemStats, MessageType.Request);

            item.SetShopItemStateIcon(StaticType.Entities.Instance<IEntitiesContainer>().GetShopEntityByID(item.ID));
        }

        /// <summary>
        /// Full refresh that runs only when inited is true. It requests stats, updates the icons of
        /// the items in the current tab, refills the detail panel, then posts StatisticUpdate.
        /// </summary>
        private void RefreshStatsIcons()
        {
            if (inited)
            {
                Event(Message.RefreshShopItemStats, MessageType.Request);

                for (int i = 0; i < ItemsShop.Count; i++)
                {
                    if (ItemsShop[i].ItemShopType != typeFilter)
                    {
                        continue;
                    }

                    ItemsShop[i].SetShopItemStateIcon(StaticType.Entities.Instance<IEntitiesContainer>().GetShopEntityByID(ItemsShop[i].ID));
                }

                FillItemInformation(StaticType.ItemShopController.Instance<IItemShopController>().DetailedEntity);

                Event(Message.StatisticUpdate);
            }            
        }

        /// <summary>
        /// Creates one widget per available entity. The index passed to Create is the entity's
        /// position in the array, not in itemsShop, so skipped entities leave gaps: for entities A,
        /// B (unavailable) and C, the widgets get indices 0 and 2.
        /// </summary>
        private void StartInstanceItems(IShopEntity[] entities)
        {
            itemsShop = new List<IItemShop>(entities.Length);

            for (int i = 0; i < entities.Length; i++)
            {
                IShopEntity entity = entities[i];
                if (entity.IsAvailable == false)
                {
                    continue;
                }

                itemsShop.Add(UIItemType.ItemShop.Create<IItemShop>(itemsContainer.transform, i, entity));
                itemsShop[itemsShop.Count-1].Name = entities[i].Name;
            }

            Event(Message.ShopInited, itemsShop);

            itemsInited = true;
        }

        #region ISender interface

        /// <summary>
        /// Getter prefixes the object name with the window tag; setter renames the Unity object
        /// itself.
        /// </summary>
        public string Description
        {
            get
            {
                return "[WindowShop] " + name;
            }

            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Duplicates are ignored, so a subscriber added twice still receives each message once.
        /// </summary>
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
        #endregion

        #region Observer interface

        /// <summary>
        /// Delivers synchronously in subscription order; if a subscriber sends something back into
        /// this window, that runs before the next subscriber is called.
        /// </summary>
        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {                
                subscribers[i].Reaction(type, parameters);
            }
        }

        /// <summary>
        /// The base Window handling runs before the message-specific cases below.
        /// </summary>
        public override void Reaction(Message type, object[] parameters)
        {
            base.Reaction(type, parameters);

            IItemShop item = null;

            switch (type)
            {
                case Message.ItemDoubleClick:
                    DoubleClickReaction(parameters.Get<IItemShop>(0));
                    break;
                // Handles a request from an equipment slot. It opens the tab matching the slot
                // type, locks the other tabs, shows and equips the slot's current entity, and
                // marks its widget as clicked. A null entity logs an error and aborts; if no tab
                // matches, only fromEquipment changes.
                case Message.SelectItem:
                    if (parameters.Get<MessageType>(0) == MessageType.Request)
                    {
                        fromEquipment = true;

                        ItemShopType itemType = parameters.Get<ItemShopType>(0);

                        IShopEntity curentSlotEntity = parameters.Get<IShopEntity>(0);

                        if (curentSlotEntity == null)
                        {
                            Debug.LogError("[Window Shop] comand to set item type !curentSlotEntity == null!");
                            return;
                        }

                        for (int i = 0; i < ShopTabs.Count; i++)
                        {                            
                            if (ShopTabs[i].ItemType == itemType)
                            {
                                emptyAwailable = parameters.Get<bool>(1);

                                Event(Message.TabShopSelect, ShopTabs[i], itemType);

                                SetInteractableTab(itemType);

                                item = GetItemShop(curentSlotEntity.ID);

                                FillItemInformation(curentSlotEntity);

                                // fromEquipment is true here, so the SelectItem answer carries
                                // true; SetDetailedShopEntity then clears it.
                                SetDetailedShopEntity();                                

                                Event(Message.ItemShopClick, item);
                                break;
                            }
                        }
                    }
                    break;
                case Message.AddToStackNew:
                    // Only a false flag gets a reply, and the reply carries true, so the same
                    // reply coming back is not answered again.
                    if (parameters.Get<bool>(0) == false)
                    {
                        Event(Message.AddToStackNew, StaticType.ItemShopController.Instance<IItemShopController>().DetailedEntity.ID, StaticType.ItemShopController.Instance<IItemShopController>().DetailedEntity.ItemShopType, true);
                    }
                    break;
                case Message.BuyDetailedEntity:

                    if (StaticType.ItemShopController.Instance<IItemShopController>().DetailedEntity != null)
                    {
                        BuyDetailedShopEntity();
                        RefreshStatsIcons();
                    }
                    break;
                case Message.EntitiesInited:
                    break;  
                case Message.ItemShopClick:
                    item = parameters.Get<IItemShop>(0);

                    // The detail panel is filled only while the current page is Shop, but the
                    // new-status reset, border and weapon preview below run on any page.
                    if (item != null && StaticType.GameStateHandler.Instance<IGameStateHandler>().CurrentPage == Page.Shop)
                    {
                        FillItemInformation(StaticType.Entities.Instance<IEntitiesContainer>().GetShopEntityByID(item.ID));
                    }                    

                    if (item == null)
                    {
                        Debug.LogError("Item is null!", this);
                        return;
                    }

                    item.ResetNewStatus();

                    SetBorder(item.ID);                    

                    // Only primary items post ItemShopChase with their weapon entity.
                    if (item.ItemShopType == ItemShopType.ItemPrimary)
                    {                        
                        IWeaponEntity weapon = StaticType.Entities.Instance<IEntitiesContainer>().GetWeaponByID(item.ID);
                        Event(Message.ItemShopChase, weapon);
                    }
                    break;
                case Message.ItemShopBuy:
                    item = parameters.Get<IItemShop>(0);
                    if (item != null)
                    {                        
                        // The refresh and refilter run right after the buy request is posted,
                        // whatever the answer to it is.
                        BuyItem(item);
                        RefreshStatsIcons();
                        SetFilter();
                        item.ResetNewStatus();
                    }
                    break;
                case Message.ItemShopSelect:
                    item = parameters.Get<IItemShop>(0);
                    if (item != null)
                    {                        
                        // Posts ItemChange with the item's entity, then refreshes only that item's
                        // icon.
                        Event(Message.ItemChange, StaticType.Entities.Instance<IEntitiesContainer>().GetShopEntityByID(item.ID));
                        RefreshStatsIcons(item);
                        SetFilter();
                        item.ResetNewStatus();
                    }
                    break;
                case Message.Result:
                case Message.UpdateProfileInfo:
                    // Refreshes only when the first bool parameter is true.
                    if (parameters.Get<bool>(0))
                    {
                        RefreshStatsIcons();
                    }
                    break;
                case Message.TabShopSelect:
                    // Every tab is collapsed before the chosen one is opened, so exactly that tab
                    // keeps the selection colour, and the filter switches to its type.
                    CollapseAll();

                    WindowTabs tab = parameters.Get<WindowTabs>(0);
                    typeFilter = tab.ItemType;
                    SetFilter();
                    tab.Open();
                    break;
                case Message.RefreshShopItemStats:
                    // Only answers trigger a refresh; the requests this window sends itself are
                    // ignored here.
                    if (parameters.Get<MessageType>(0) == MessageType.Answer)
                    {
                        RefreshStatsIcons();
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Resets the filter to primary items, registers the global UI as a subscriber and collects
        /// the child tabs.
        /// </summary>
        public void Awake()
        {
            typeFilter = ItemShopType.ItemPrimary;

            AddSubscriber(StaticType.UI.Instance());

            IShopTabs[] children = GetComponentsInChildren<IShopTabs>();
            SetInteractableTab(true);

            for (int i = 0; i < children.Length; i++)
            {                
                ShopTabs.Add(children[i]);
            }
        }

        protected override void Start()
        {
            base.Start();

            // The weapon model switcher found among the children becomes a further subscriber.
            AddSubscriber(GetComponentInChildren<WeaponModelSwitcher>());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Removes this window from the global UI's subscribers.
            StaticType.UI.RemoveSubscriber(this);
        }

        private void CloseWindow()
        {
            Show(false);
        }

        /// <summary>
        /// Re-enables every tab, undoing the lock applied by a SelectItem request.
        /// </summary>
        protected override void AfterHide(params object[] parameters)
        {
            base.AfterHide(parameters);

            SetInteractableTab(true);

            itemsInited = true;
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            // Icons are refreshed on show only once the widgets exist.
            if (itemsInited)
            {
                RefreshStatsIcons();
            }
        }
    }
}
