using CyreLor.UI;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Central store for units, shop items and weapons. It registers itself in StaticContainer on
    /// Awake, survives scene loads, and notifies subscribers once entities are initialised.
    /// </summary>
    public class EntitiesContainer : MonoBehaviour, IEntitiesContainer
    {
        [SerializeField]
        private string unitssEntitiesPath = "Entities/Units";
        [SerializeField]
        private string shopEntitiesPath = "Entities/Shop";
        [SerializeField]
        private string weaponsEntitiesPath = "Entities/Weapons";

        [SerializeField]
        private Unit[] units;
        /// <summary>
        /// Only shop entities with IsAvailable set end up here, and this list is what
        /// EntitiesInited sends. ShopEntities still returns every loaded asset.
        /// </summary>
        List<IShopEntity> resultShopItems = new List<IShopEntity>();

        private IShopEntity[] shopEntities;
        private IWeaponEntity[] weaponsEntities;

        private Dictionary<int, IWeaponEntity> weaponsDictionary;

        private Dictionary<int, IItemEntity> itemsDictionary;



        private Dictionary<int, IItemEntity>ItemsDictionary
        {
            get { return itemsDictionary; }
        }

        /// <summary>
        /// Built lazily on first access. When two weapons share an ID, the first one loaded wins
        /// and later ones are skipped rather than throwing.
        /// </summary>
        private Dictionary<int, IWeaponEntity> WeaponsDictionary
        {
            get
            {
                if(weaponsDictionary == null)
                {
                    weaponsDictionary = new Dictionary<int, IWeaponEntity>();
                    for (int i = 0; i < WeaponsEntities.Length; i ++)
                    {
                        if(weaponsDictionary.ContainsKey(WeaponsEntities[i].ID))
                        {
                            continue;
                        }
                        weaponsDictionary.Add(WeaponsEntities[i].ID, WeaponsEntities[i]);
                    }

                }
                return weaponsDictionary;
            }
        }

        /// <summary>
        /// Reading this loads shop assets from Resources on first use, so lookups work even before
        /// SignIn triggers Init.
        /// </summary>
        public IShopEntity[] ShopEntities
        {
            get
            {
               InitShopItems();
                return shopEntities;
            }
        }

        private IWeaponEntity[] WeaponsEntities
        {
            get
            {
                InitWeapons();
                return weaponsEntities;
            }
        }

        public string Description
        {
            get
            {
                return "[EntitiesContainer] " + name;
            }

            set
            {
                name = value;
            }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if(subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        /// <summary>
        /// Initialised at the field, so the null check in Subscribers only matters if something
        /// assigns null later. AddSubscriber and Event use the field directly.
        /// </summary>
        private List<ISubscriber> subscribers = new List<ISubscriber>();


        public void AddSubscriber(ISubscriber subscriber)
        {
            // Duplicates are ignored so one subscriber never gets the same event twice.
            if (subscribers.Contains(subscriber)) return;
            subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            subscribers.Remove(subscriber);
        }

        /// <summary>
        /// Iterates by index over the live list. A subscriber that adds or removes subscribers
        /// inside Reaction changes which ones are reached in this pass.
        /// </summary>
        public void Event(Message type, params object[] parameters)
        {
            for(int i = 0; i < subscribers.Count; i ++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                // SignIn is the trigger for loading all entities and broadcasting EntitiesInited.
                case Message.SignIn:
                    Debug.Log(name + " EntitiesInited: " + units.Length);
                    Init();
                    break;
                case Message.HeroChase:
                    
                    // Parameter 0 is used as an index into units with no bounds check. Only an
                    // empty array is guarded.
                    if (units.Length > 0)
                    {
                        Event(Message.EntityUpdated, units[parameters.Get<int>(0)]);
                    }
                    break;
                case Message.WeaponChase:
                    // If parameter 0 is already a weapon entity, this message is not handled here
                    // and nothing is re-sent.
                    if (parameters.Get<IWeaponEntity>(0) != null) return;

                    // Makes sure an entry keyed -1 exists. Its value is whatever GetWeaponByID(-1)
                    // returns; a null one is reported as not found.
                    if (!WeaponsDictionary.ContainsKey(-1))
                    {
                        WeaponsDictionary.Add(-1, GetWeaponByID(-1));
                    }
                    int defaultWeaponWeaponID = parameters.Get<int>(0);
                    SendWeaponChase(defaultWeaponWeaponID, parameters.Get<int>(1));
                    SendItemChase(defaultWeaponWeaponID);
                    break;
            }
        }


        public bool IsEmpty { get { return false;
            } }

        public StaticType StaticType {
            get { return StaticType.Entities; } }

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
           StaticContainer.Set(StaticType, null);
        }

        void SendItemChase(int id)
        {
        }

        /// <summary>
        /// Looks up the weapon by ID and re-broadcasts WeaponChase with the entity, its ID, class,
        /// its own slot and the requested slot, in that order.
        /// </summary>
        void SendWeaponChase(int id, int slot)
        {
            IWeaponEntity entity = null;

            if(!WeaponsDictionary.TryGetValue(id, out entity) || entity == null)
            {
                ColoredDebug.Log(name + " weapon with id " + id +" not found!", this, RichColor.Darkblue);
                return;
            }
             Debug.LogError("Weapon Enity of id '" + id + "' is " + (entity == null ? "NULL" : entity.Name), this);

            Event(Message.WeaponChase, entity, entity.ID, entity.WeaponClass, entity.Slot, slot);
        }

        /// <summary>
        /// Runs once; the null check makes later calls no-ops. SetEntityStatus runs only for
        /// available items, so their rank-based state is refreshed before the list is published.
        /// </summary>
        void InitShopItems()
        {
            if (shopEntities != null) return;
            shopEntities = Resources.LoadAll<ShopEntity>(shopEntitiesPath);

            for (int i = 0; i < shopEntities.Length; i++)
            {
                if(shopEntities[i].IsAvailable)
                {
                    shopEntities[i].SetEntityStatus();
                    resultShopItems.Add(shopEntities[i]);
                }
            }
        }

        void InitWeapons()
        {
            if (weaponsEntities != null) return;
            weaponsEntities = Resources.LoadAll<WeaponEntity>(weaponsEntitiesPath);
        }

        /// <summary>
        /// Shop items and weapons are loaded before the event so subscribers can query the
        /// container while handling EntitiesInited.
        /// </summary>
        void Init()
        {
            List<IUnitEntity> unitList = new List<IUnitEntity>();
            for (int i = 0; i < units.Length; i ++)
            {
                unitList.Add(units[i]);
            }

            InitShopItems();
            InitWeapons();

            Event(Message.EntitiesInited, unitList, resultShopItems);
        }

        /// <summary>
        /// Returns the ID of the first weapon in the given slot whose matching shop entity is
        /// Selected, or -1 if there is none. Weapons without a shop entity are logged and skipped.
        /// </summary>
        public int GetDefaultWeaponInSlot(WeaponSlot slot)
        {
            int resultID = -1;
            for(int i = 0; i< WeaponsEntities.Length; i++)
            {
                if(WeaponsEntities[i].Slot != slot)
                {
                    continue;
                }
                IShopEntity entity = GetShopEntityByID(WeaponsEntities[i].ID);
                if(entity == null)
                {
                    Debug.LogErrorFormat(this, "Shop entity is NULL: ID=>'{0}';Name=>'{1}'!", WeaponsEntities[i].ID, WeaponsEntities[i].Name);
                    continue;
                }

                if (entity.State != ItemShopState.Selected) continue;

                resultID = WeaponsEntities[i].ID;
                break;
            }

            return resultID;
        }

        #region MonoBehaviour

        // Use this for initialization
        void Awake()
        {
            SaveInstance();
            // Keeps the container alive across scene loads, so the StaticContainer registration
            // stays valid.
            DontDestroyOnLoad(this);
        }

        private void OnDestroy()
        {
            DeleteInstance();
            // Stops listening to UI so a destroyed container is not called back.
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

        // Use this for initialization
        void Start()
        {
            // Subscription goes both ways: the container listens to UI, and UI receives the
            // container's events.
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
        }

        #endregion MonoBehaviour


        public IWeaponEntity GetWeaponByID(int ID)
        {
            for (int i = 0; i < WeaponsEntities.Length; i++)
            {
                if (WeaponsEntities[i].ID == ID)
                {
                    return WeaponsEntities[i];
                }
            }
            Debug.LogError("[EntitiesContainer] Try get non valid or not instance weapon!" + ID);
            return null;
        }

        public IShopEntity GetShopEntityByID(int ID)
        {
            for (int i = 0; i < ShopEntities.Length; i ++)
            {
                if(ShopEntities[i].ID == ID)
                {
                    return ShopEntities[i];
                }
            }
            Debug.LogError("[EntitiesContainer] Try get non valid or not instance entity!");
            return null;
        }

        /// <summary>
        /// Returns the selected shop entity of the type. When nothing of that type is selected, the
        /// entity with ID -1 is returned and marked Selected, which persists through its State
        /// setter.
        /// </summary>
        public IShopEntity GetSelectedWeapon(ItemShopType type)
        {
            for (int i = 0; i < ShopEntities.Length; i ++)
            {
                if (ShopEntities[i].State == ItemShopState.Selected && type == ShopEntities[i].ItemShopType)
                {
                    return ShopEntities[i];
                }
            }
            IShopEntity entity = ExtensionsBase.Instance<IEntitiesContainer>(StaticType.Entities).GetShopEntityByID(-1);
            entity.State = ItemShopState.Selected;

            return entity;
        }
    }
}
