/*
 * A clickable weapon-slot button that shows which shop entity sits in its slot and relays
 * selection messages through the UI hub. On Start it filters the shop entities by its item type,
 * takes the current entity from the stack controller for stacked slots or from the profile
 * otherwise, subscribes both ways with the UI hub and wires its Button. A click sends a SelectItem
 * request and marks the slot as the active selection. The later SelectItem answer or ItemChange
 * message decides whether this slot takes the entity, then clears the active flag. Stacked slots
 * above zero are locked while any lower stack position is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemSelector : UIBase, IUIItem, ISender, ISubscriber
    {
        /// <summary>
        /// Index of this slot, -1 until set in the Inspector or through Initialize. CheckSlots
        /// treats only values above zero as lockable, and stacked slots use it as a stack index.
        /// </summary>
        [SerializeField] private int slotID = -1;
        [SerializeField] private Image itemIcon;
        [SerializeField] private Text indexTitle;
        [SerializeField] private Text itemTitle;
        [SerializeField] private ItemShopType itemType;
        [SerializeField] private WeaponSlot slot;
        [SerializeField] private GameObject lockElement;
        [SerializeField] private Image selectionBorder;
        [SerializeField] private bool allowEmptyElements;
        [SerializeField] private bool isStacked;
        /// <summary>
        /// Message sent when this slot's entity changes. Its subscribers receive the entity ID,
        /// item type, weapon slot and slot ID.
        /// </summary>
        [SerializeField] private Message message = Message.WeaponChase;

        List<ISubscriber> subscribers = new List<ISubscriber>();
        /// <summary>
        /// True between a click and the next ItemChange or CancelPage. While it is set, this slot
        /// accepts incoming selections regardless of slot ID and shows its border.
        /// </summary>
        bool isActiveSelection;
        /// <summary>
        /// Entity currently shown. SendChangingEvent replaces it and deselects the previous one
        /// first.
        /// </summary>
        IShopEntity currentEntity;
        Button button;
        /// <summary>
        /// Shop entities matching itemType, built in SelectEntities. SetActiveElement logs an error
        /// and stops while this is null.
        /// </summary>
        List<IShopEntity> entities;

        #region ISender
        public string Description { 
            get { return "[Window Select Item] ";  } 
            set {}
        }

        /// <summary>
        /// Ignores a subscriber that is already listed, so one object never gets the same event
        /// twice from this slot.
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

        /// <summary>
        /// Delivers the message synchronously to each subscriber, in the order they were added.
        /// </summary>
        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                return subscribers;
            }
        }

        public void Reaction(Message type, params object[] parameters)
        {
            IShopEntity entity = null;

            switch (type)
            {
                case Message.SelectItem:
                    // Only answers are handled here. The request this slot sent in OnClick carries
                    // MessageType.Request and falls through.
                    if (parameters.Get<MessageType>(0) == MessageType.Answer)
                    {
                        IShopEntity se = parameters.Get<IShopEntity>(0);
                        int id = 0;
                        // The entity is accepted when its type matches this slot's, or, while this
                        // slot awaits a pick, when its type is the zero value of ItemShopType.
                        if ((se.ItemShopType == itemType) || (isActiveSelection && (int)(se.ItemShopType) == 0))
                        {
                            // The ID stays 0 unless this slot is active, not stacked, or the first
                            // bool argument is true. For example, an inactive stacked slot with a
                            // false flag sends ItemChange with ID 0.
                            if(isActiveSelection || (!isStacked || parameters.Get<bool>(0)))
                            {
                                id = slotID;
                            } 

                            // Re-broadcast as ItemChange to this slot's subscribers, the UI hub
                            // among them.
                            Event(Message.ItemChange, new object[] { se, id });
                        }
                    }
                    break;

                case Message.EntitiesInited:
                    break;
                case Message.ItemChange:
                    entity = parameters.Get<IShopEntity>(0);
                    if (entity != null)
                    {
                        // The entity is applied only when every nested check passes, including
                        // isActiveSelection at the innermost level. An available entity of
                        // matching or zero-valued type then becomes this slot's item.
                        if (isActiveSelection || parameters.Get<int>(0) == slotID)
                        {
                            if (entity.State == ItemShopState.Available)
                            {
                                if ((entity.ItemShopType == itemType) || (int)(entity.ItemShopType) == 0)
                                {
                                    if (isActiveSelection)
                                    {
                                         Debug.Log($"[Window select item] Item Change to {entity.Name} with ID {entity.ID} slot: {slotID}");
                                        SetActiveElement(entity.ID);
                                    }
                                }
                            }
                        }
                    }

                    // Runs for every ItemChange, applied or not. The lock state is refreshed and
                    // the active selection ends, so each click leads to at most one pick.
                    CheckSlots();
                    isActiveSelection = false;
                    selectionBorder.gameObject.SetActive(isActiveSelection);
                    break;
                case Message.CancelPage: // Back to Garage (close slots)
                    // Cancelling only clears the active flag and the border; the shown entity
                    // stays.
                    if (isActiveSelection)
                    {
                        isActiveSelection = false; 
                        selectionBorder.gameObject.SetActive(isActiveSelection);
                    }
                    break;

                // Moves an entity between stack positions. The first int argument is the target
                // slot and the second is an entity ID looked up in the entities container. Only
                // the slot with the matching weapon slot and slot ID reacts, and it re-broadcasts
                // the entity as ItemChange.
                case Message.StackChange:
                    WeaponSlot s = parameters.Get<WeaponSlot>(0);
                    int slotTo = parameters.Get<int>(0);
                    if (s == slot && slotTo == slotID)
                    {
                        int id = parameters.Get<int>(1);
                        entity = ExtensionsBase.Instance<IEntitiesContainer>(StaticType.Entities).GetShopEntityByID(id);
                        Event(Message.ItemChange, new object[] { entity, slotID});
                        Debug.Log($"[WindowSelectItem] StackChange  element in slot {id} to slot  {slotID}");
                    }
                    break;
            }
        }

        #endregion

        #region Local
        /// <summary>
        /// Example: slot 2 checks stack positions 0 and 1. If either has weapon ID -1, the lock
        /// shows, the button is disabled and the icon is hidden; otherwise all three revert.
        /// Unstacked slots and slot IDs of zero or below are left untouched.
        /// </summary>
        void CheckSlots()
        {
            if (slotID > 0)
            {
                if (isStacked)
                {
                    // Announces a refresh to subscribers, with no arguments, before the lock
                    // check.
                    Event(Message.RefreshDebug, new object[] { });
                    IStackController stack = ExtensionsBase.Instance<IStackController>(StaticType.StackController);
                    for (int i = 0; i < slotID; i++)
                    {
                        if (stack.GetWeaponID(i) == -1)
                        {
                            lockElement.SetActive(true);
                            button.interactable = false;
                            itemIcon.gameObject.SetActive(false);
                            return;
                        }
                    }
                    lockElement.SetActive(false);
                    button.interactable = true;
                    itemIcon.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Keeps only entities whose type equals itemType. A null array yields an empty list rather
        /// than null, so SetActiveElement can still proceed.
        /// </summary>
        void SelectEntities(IShopEntity[] entities)
        {
            this.entities = new List<IShopEntity>();
            for (int i = 0; entities != null && i < entities.Length; i++)
            {
                if (entities[i].ItemShopType == itemType)
                {
                    this.entities.Add(entities[i]);
                }
            }
        }

        /// <summary>
        /// Resolves the ID through the entities container rather than the filtered list. It logs
        /// and stops when the ID is unknown; otherwise it hands the entity to SendChangingEvent.
        /// </summary>
        void SetActiveElement(int entityID)
        {
            if (entities == null)
            {
                Debug.LogError("[Window select item] It is have not entities for set active operation!");
                return;
            }
            IShopEntity entity = ExtensionsBase.Instance<IEntitiesContainer>(StaticType.Entities).GetShopEntityByID(entityID);
            if (entity == null)
            {
                Debug.LogError($"[Window select item] Entity with ID {entityID} not exist but is called!");
                return;
            }
            Debug.Log($"[Window select item] Selected item [{entityID}]{entity.Name} to slot {slotID}");
            SendChangingEvent(entity);
        }

        /// <summary>
        /// Order matters: the previous entity is re-fetched by ID and deselected before the new one
        /// is selected and announced, so listeners see the old selection end first. A primary slot
        /// also sends DeselectSlot at that point. The icon is loaded from Textures/ShopItems by the
        /// entity's Icon name, and the title is translated.
        /// </summary>
        void SendChangingEvent(IShopEntity entity)
        {
            if (currentEntity != null)
            {
                ExtensionsBase.Instance<IEntitiesContainer>(StaticType.Entities).GetShopEntityByID(currentEntity.ID).Deselect();
                if(slot == WeaponSlot.Primary)
                    Event(Message.DeselectSlot, new object[] { slotID });
            }
            currentEntity = entity;
            entity.Select();
            Event(message, new object[] { entity.ID, entity.ItemShopType, slot, slotID });
            itemIcon.sprite = ResourcesLoader.Load<Sprite>($"Textures/ShopItems/{entity.Icon}");
            itemTitle.text = entity.Title.Translate();
        }
        #endregion

        #region MonoBehaviour
        /// <summary>
        /// Initialization runs only in play mode. AfterShow runs either way to refresh the lock and
        /// clear any active selection.
        /// </summary>
        protected new void Start()
        {
            if (Application.isPlaying)
            {
                Initialization();
            } 

            AfterShow();
        }

        /// <summary>
        /// Precondition for stacked slots: slotID must be a valid index into StackBase, which is
        /// read directly.
        /// </summary>
        void Initialization()
        {
            SelectEntities(ExtensionsBase.Instance<IEntitiesContainer>(StaticType.Entities).ShopEntities);
            if (isStacked)
            {
                SetActiveElement(ExtensionsBase.Instance<IStackController>(StaticType.StackController).StackBase[slotID].WeaponID);
            }
            else
            {
                SetActiveElement(ExtensionsBase.Instance<IProfile>(StaticType.Profile).GetWeaponIdInSlot(slot));
            }

            if (indexTitle != null)
            {
                indexTitle.text = slotID.ToString();
            }

            isActiveSelection = false;
            selectionBorder.gameObject.SetActive(false);

            // Two-way link: this slot receives UI messages, and its own events go to the UI hub.
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            AddSubscriber(ExtensionsBase.Instance(StaticType.UI));

            // The Button is optional; without one, clicks never reach OnClick.
            button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(OnClick);
            }

            CheckSlots();
        }

        /// <summary>
        /// Removes this slot from the UI hub so a destroyed slot no longer receives messages.
        /// </summary>
        protected new void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

        protected void AfterShow()
        {
            CheckSlots();

            if (isActiveSelection)
            {
                isActiveSelection = false;
                selectionBorder.gameObject.SetActive(isActiveSelection);
            }
        }

        void CloseWindow()
        {
            gameObject.SetActive(false);
        }
        #endregion

        #region OnClick
        /// <summary>
        /// Sends the request with item type, slot ID, empty-element flag and current entity, then
        /// marks this slot as awaiting a pick. The answer arrives through Reaction as SelectItem or
        /// ItemChange.
        /// </summary>
        public virtual void OnClick()
        {
            Event(Message.SelectItem, new object[] { MessageType.Request, itemType, slotID, allowEmptyElements, currentEntity });
            isActiveSelection = true;
            selectionBorder.gameObject.SetActive(isActiveSelection);
            Debug.Log($"[WindowSelectItem] Clicked slot {slot} with item {currentEntity?.Name}");
        }
        #endregion

        #region IItems
        /// <summary>
        /// Exposes slotID. Setting it changes which stack position and lock range the slot uses.
        /// </summary>
        public int ID { get => slotID; set => slotID = value; }
        #endregion

        #region IUIItem
        public UIItemType ItemType { get => UIItemType.ItemWindowSelectItem; }

        /// <summary>
        /// Arguments are read by type and order. The first int is the slot ID, and the three bools
        /// are allowEmptyElements, isStacked and showIndex in that order. Two GameObjects are read
        /// as well.
        /// </summary>
        public void Initialize(params object[] parameters)
        {
            Init(
                parameters.Get<int>(0),
                parameters.Get<ItemShopType>(0),
                parameters.Get<WeaponSlot>(0),
                parameters.Get<bool>(0),
                parameters.Get<bool>(1),
                parameters.Get<bool>(2),
                parameters.Get<GameObject>(0),
                parameters.Get<GameObject>(1)
            );
        }

        public void Move(int index) { }
        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Start runs after instantiation, so when Initialize is called right after Instantiate
        /// these values are in place before Initialization reads them.
        /// </summary>
        void Init(int id, ItemShopType itemShopType, WeaponSlot weaponSlot, bool allowEmptyElements, bool isStacked, bool showIndex, GameObject itemScroller, GameObject contentContainer)
        {
            Move(slotID);
            indexTitle.gameObject.SetActive(showIndex);
        
            slotID = id;
            itemType = itemShopType;
            slot = weaponSlot;
            this.allowEmptyElements = allowEmptyElements;
            this.isStacked = isStacked;
        }
        #endregion
    }
}
