using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The Item Shop Controller class.
    /// </summary>
    public class ItemShopController : MonoBehaviour, IItemShopController
    {
        #region Editor

        /// <summary>
        /// Serialized so the id of the last entity touched by an operation or by EntitiesInited
        /// shows in the inspector.
        /// </summary>
        [SerializeField]
        private int entityID;

        #endregion


        #region Components

        /// <summary>
        /// The detailed item.
        /// </summary>
        private IShopEntity detailedEntity;

        /// <summary>
        /// The shop entities list.
        /// </summary>
        private List<IShopEntity> shopEntities;

        /// <summary>
        /// The subscribers list.
        /// </summary>
        private List<ISubscriber> subscribers = new List<ISubscriber>();

        #endregion


        #region Mono

        /// <summary>
        /// Awake on script instance is being loaded.
        /// </summary>
        public void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        /// <summary>
        /// This function is called when the script is loaded, during starting phase.
        /// </summary>
        public void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
        }

        /// <summary>
        /// This function is called when the object is about to be destroyed.
        /// </summary>
        public void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
            DeleteInstance();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The detailed entity.
        /// </summary>
        public IShopEntity DetailedEntity
        {
            get
            {
                return this.detailedEntity;
            }

            set
            {
                this.detailedEntity = value;
            }
        }

        /// <summary>
        /// Shop entity list.
        /// </summary>
        /// <value>The shop entities.</value>
        public List<IShopEntity> ShopEntities
        {
            get
            {
                return shopEntities;
            }

            set
            {
                shopEntities = value;
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Reselects entities in shop.
        /// </summary>
        /// <param name="slot">Weapon slot.</param>
        public void ReselectEntities(WeaponSlot slot)
        {
            // Needs ShopEntities to be set by EntitiesInited first, since a null list throws here.
            for(int i = 0; i < ShopEntities.Count; i++)
            {
                if (((ExtensionsBase.Instance<IStackController>(StaticType.StackController).GetSlotID(ShopEntities[i].ID) < 0 && slot == WeaponSlot.Primary) || !ExtensionsBase.Instance<IProfile>(StaticType.Profile).ItemUsed(ShopEntities[i].ID)))
                {
                    ShopEntities[i].Deselect();
                }
            }
        }

        /// <summary>
        /// Performs the operation (buy, sell, select or unlock) on the entity.
        /// </summary>
        /// <param name="entity">Entity.</param>
        /// <param name="operation">Operation.</param>
        private bool ItemOperation(IShopEntity entity, ItemOperationType operation)
        {
            if (entity != null)
            {
                for (int i = 0; i < ShopEntities.Count; i++)
                {
                    if (ShopEntities[i].ID == entity.ID)
                    {
                        // The matched entity becomes the detailed one, so a later AddToStackNew
                        // answer refers to it.
                        DetailedEntity = entity;
                        entityID = entity.ID;

                        switch (operation)
                        {
                            // After a purchase the bought entity is sent out as selected, marked
                            // as an Answer.
                            case ItemOperationType.Buy: { entity.Buy(); Event(Message.SelectItem, MessageType.Answer, DetailedEntity, true); break; }
                            case ItemOperationType.Sell: { entity.Sell(); Event(Message.EntitySell, entity.ID); break; }
                            case ItemOperationType.Set: { Debug.LogFormat("Entity '{0}' select!", entity.Name); entity.Select(); break; }
                            case ItemOperationType.Unlock: { entity.Unlock(); break; }
                        }
                    }
                }
                // Runs after the operation so a select or sell is reflected in which entities stay
                // selected.
                ReselectEntities(entity.Slot);
                // The Answer is also handled by this class's own RefreshShopItemStats case, which
                // recomputes the statuses.
                Event(Message.RefreshShopItemStats, MessageType.Answer);
            }
            else
            {
                Debug.Log("[ItemShopController] item is empty for Buy process!");
            }
            return false;
        }

        #endregion

        #region IStatic

        /// <summary>
        /// Checks if the instance is empty.
        /// </summary>
        /// <value>Returns <c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public bool IsEmpty
        {
            // Always false. This instance never reports itself as empty.
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the static type.
        /// </summary>
        /// <value>The type of the static.</value>
        public StaticType StaticType
        {
            get
            {
                return StaticType.ItemShopController;
            }
        }

        /// <summary>
        /// Save the instance.
        /// </summary>
        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        /// <summary>
        /// Deletes the instance.
        /// </summary>
        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }
        #endregion

        #region IDescription

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                return "[ItemShopController] " + name;
            }
            // Writing the description renames the GameObject. Reading it adds the prefix.
            set
            {
                name = value;
            }
        }
        #endregion

        #region ISender

        /// <summary>
        /// Gets the subscribers.
        /// </summary>
        /// <value>The subscribers.</value>
        public List<ISubscriber> Subscribers
        {
            get
            {
                return subscribers;
            }
        }

        /// <summary>
        /// Adds the subscriber.
        /// </summary>
        /// <param name="subscribers">Subscriber.</param>
        public void AddSubscriber(ISubscriber subscribers)
        {
            if (this.subscribers.Contains(subscribers))
            {
                return;
            }
            this.subscribers.Add(subscribers);
        }

        /// <summary>
        /// Removes the subscriber.
        /// </summary>
        /// <param name="observer">Observer.</param>
        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }

        /// <summary>
        /// The event reaction.
        /// </summary>
        public void Event(Message type, params object[] parameters)
        {
            // The loop reads Count on each pass, so subscribers added during dispatch are reached
            // in the same pass.
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }
        #endregion

        #region ISubscriber
        /// <summary>
        /// The reaction
        /// </summary>
        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.AddToStackNew:
                    {
                        // Only the request form (first bool false) is answered, with the detailed
                        // entity's ID and type plus a true flag. Answers that come back are
                        // ignored.
                        if (!parameters.Get<bool>(0))
                        {
                            Event(Message.AddToStackNew, DetailedEntity.ID, DetailedEntity.ItemShopType, true);
                        }
                        break;
                    }
                case Message.EntitiesInited:
                    {
                        List<IShopEntity> response = parameters.Get<List<IShopEntity>>(0);
                        // An empty or null list leaves the previous entities and detailed entity
                        // in place.
                        if (response == null || response.Count == 0)
                        {
                            Debug.Log("[ItemShopController] no Items come to shop window!");
                            return;
                        }
                        // The first entity becomes the default detailed entity.
                        DetailedEntity = response[0];
                        ShopEntities = response;
                        entityID = response[0].ID;
                        Debug.Log("[ItemShopController] Entities inited! Count " + ShopEntities.Count);
                        break;
                    }
                case Message.ItemShopOperation:
                    {
                        // Acts only on the confirmed form, where both flags are true. The cancel
                        // form from WindowApplyOperation carries false as its second flag.
                        if(parameters.Get<bool>(0) && parameters.Get<bool>(1))
                        {
                            ItemOperation(parameters.Get<IShopEntity>(0), parameters.Get<ItemOperationType>(0));
                        }
                        break;
                    }
                case Message.RefreshShopItemStats:
                    {
                        // Only Answer messages trigger the recount, so the request form passes
                        // through.
                        if(parameters.Get<MessageType>(0) == MessageType.Answer)
                        {
                            bool warning = false;
                            for (int i = 0; i < ShopEntities.Count; i++)
                            {
                                ShopEntities[i].SetEntityStatus();
                                // A single new entity is enough to raise the congratulation
                                // warning once.
                                warning |= ShopEntities[i].IsNew;
                            }
                            if(warning)
                            {
                                Event(Message.Warning, new WarningMsg("iComgratulates".Translate(), "iCongratulateMessage".Translate(), "Congratulates"));
                            }
                        }
                        break;
                    }
            }
        }
        #endregion
    }
}
