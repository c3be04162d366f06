/*
 * A ScriptableObject for one purchasable item whose ownership state is saved per ID through
 * SaveInt. The first read of State loads the saved value and later reads reuse it, while every
 * write to State saves at once. Buy and Sell move credits in the profile from the static
 * container. Unlock, Select, Deselect and SetEntityStatus move the item between Locked, Priced,
 * Available and Selected, and each records the previous state in lastState.
 */
using UnityEngine;

namespace CyreLor
{
    [CreateAssetMenu(menuName = "Entity/ShopItem")]
    public class ShopEntity : ScriptableObject, IShopEntity
    {
        [SerializeField]
        private int id = 0;
        [SerializeField]
        private ItemShopType itemShopType = ItemShopType.ItemPrimary;
        [SerializeField]
        private Settings settings = null;

        [SerializeField]
        private bool isAvailable = true;
        [SerializeField]
        private string title = string.Empty;
        [SerializeField]
        private string description = string.Empty;
        [SerializeField]
        private int level = -1;
        [SerializeField]
        private string icon = string.Empty;
        [SerializeField]
        private UIItemType itemType = UIItemType.ItemShop;

        [SerializeField]
        private string prefabBase = string.Empty;
        [SerializeField]
        private string prefabBattle = string.Empty;


        /// <summary>
        /// The fallback state when nothing is saved, also given to the save parameter as its depth
        /// value.
        /// </summary>
        [SerializeField]
        private ItemShopState defaultState;
        [SerializeField]
        private Cost cost = new Cost();
        [SerializeField]
        private ItemGroup group = ItemGroup.Weapons;
        [SerializeField]
        private WeaponSlot slot = WeaponSlot.Empty;
        /// <summary>
        /// Serialized, but the first State read replaces it with the saved or default state.
        /// </summary>
        [SerializeField]
        private ItemShopState currentState;
        /// <summary>
        /// Not serialized and starts at Priced, so after a reload it stays Priced until a state
        /// change or SetEntityStatus sets it.
        /// </summary>
        private ItemShopState lastState = ItemShopState.Priced;
        private bool isNew;

        private SaveParameter saveParameter;

        public WeaponSlot Slot
        {
            get
            {
                return slot;
            }

            set
            {
                slot = value;
            }
        }

        public ItemGroup Group
        {
            get
            {
                return group;
            }

            set
            {
                group = value;
            }
        }

        public bool IsAvailable
        {
            get
            {
                return isAvailable;
            }
        }

        public bool IsNew
        {
            get
            {
                return isNew;
            }

            set
            {
                isNew = value;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }

            set
            {
                title = value;
            }
        }

        public Cost Cost
        {
            get
            {
                return cost;
            }

            set
            {
                cost = value;
            }
        }

        public int Level
        {
            get
            {
                return level;
            }

            set
            {
                level = value;
            }
        }

        public ItemShopState State
        {
            get
            {
                // Every read calls Load, which works only once per instance because it returns
                // early once saveParameter exists.
                Load();
                return currentState;
            }
            set
            {
                // The setter saves immediately, so each state change is persisted without a
                // separate Save call.
                currentState = value;
                Save();
            }
        }

        public UIItemType ItemType
        {
            get
            {
                return itemType;
            }

            set
            {
                itemType = value;
            }
        }

        public ItemShopType ItemShopType
        {
            get
            {
                return itemShopType;
            }

            set
            {
                itemShopType = value;
            }
        }

        public int ID
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                description = value;
            }
        }

        public string Icon
        {
            get
            {
                return icon;
            }

            set
            {
                icon = value;
            }
        }

        public string PrefabBase
        {
            get
            {
                return prefabBase;
            }

            set
            {
                prefabBase = value;
            }
        }

        public string PrefabBattle
        {
            get
            {
                return prefabBattle;
            }

            set
            {
                prefabBattle = value;
            }
        }

        /// <summary>
        /// Does not save. If State has not been read yet, the first read replaces currentState with
        /// the saved value, falling back to this new default.
        /// </summary>
        public void SetDefaultState(ItemShopState state)
        {
            defaultState = state;
            currentState = state;
        }

        public virtual void Load()
        {
            if (saveParameter != null) return;
            
            saveParameter = new SaveInt(SaveKey.ItemShop, ID);
            saveParameter.SetDepth(new SaveInt(SaveKey.Status, (int)defaultState));

            currentState = (ItemShopState)saveParameter.Load((int)defaultState);

            // Relies on enum order. A primary item saved in any state after Priced, which the
            // stack controller reports in a slot (ID other than -1), reads as Selected. This
            // promotion is not written back.
            if (currentState > ItemShopState.Priced && ItemShopType == ItemShopType.ItemPrimary && ExtensionsBase.Instance<IStackController>(StaticType.StackController).GetSlotID(ID) != -1)
            {
                currentState = ItemShopState.Selected;
                
            }
        }

        public virtual void Save()
        {
            if (saveParameter == null)
            {
                saveParameter = new SaveInt(SaveKey.ItemShop, ID);
                saveParameter.SetDepth(new SaveInt(SaveKey.Status, (int)defaultState));
            }
            // When State is written before any read, Save creates the parameter itself, with the
            // same keys Load uses.
            saveParameter.Value = (int)currentState;
            saveParameter.Save();
        }

        public bool IsBuyAvailable()
        {
            int playerCreds = ExtensionsBase.Instance<IProfile>(StaticType.Profile).Credits;
            // Buying needs the Priced state and credits at least equal to the credits cost, so 500
            // credits against a cost of 500 passes.
            if(State == ItemShopState.Priced && playerCreds >= Cost.GetCost(ValutaName.Credits))
            {
                return true;
            }

            return false;
        }

        public virtual void Buy()
        {
            if (IsBuyAvailable())
            {
                int playerCreds = ExtensionsBase.Instance<IProfile>(StaticType.Profile).Credits;
                ExtensionsBase.Instance<IProfile>(StaticType.Profile).Credits = playerCreds - Cost.GetCost(ValutaName.Credits);
                // Reading State here records Priced as lastState before the write to Available
                // saves.
                lastState = State;
                State = ItemShopState.Available;
            }
            else
            {
                Debug.Log("[Shop Entity] " + title.Translate() + " come to Buy with non priced state!");
            }
        }

        public virtual void Sell()
        {
            if (State == ItemShopState.Available || State == ItemShopState.Selected)
            {
                int playerCreds = ExtensionsBase.Instance<IProfile>(StaticType.Profile).Credits;
                // Refunds 80 percent of the credits cost, truncated toward zero, so a cost of 99
                // returns 79.
                ExtensionsBase.Instance<IProfile>(StaticType.Profile).Credits = playerCreds + (int)(Cost.GetCost(ValutaName.Credits) * 0.8);
                lastState = State;
                State = ItemShopState.Priced;
            }
            else
            {
                Debug.Log("[Shop Entity] " + title.Translate() + " come to Sell with non priced state!");
            }
        }

        public void Unlock()
        {
            if(State == ItemShopState.Locked)
            {
                lastState = State;
                State = ItemShopState.Priced;
            }
        }

        public void Select()
        {
            // Primary items never change through Select; only other shop types go from Available
            // to Selected.
            if(itemShopType != ItemShopType.ItemPrimary)
            {
                if(State == ItemShopState.Available)
                {
                    lastState = State;
                    State = ItemShopState.Selected;
                }
            }

        }

        public void Deselect()
        {
            if(State == ItemShopState.Selected)
            {
                lastState = State;
                State = ItemShopState.Available;
            }
        }

        public void SetEntityStatus()
        {
            // An item that is neither Available nor Selected becomes Priced once the current
            // rank's level is at least Level. isNew is set only when lastState was Locked, as
            // after an earlier call that found the item still Locked.
            if (State != ItemShopState.Available && State != ItemShopState.Selected && ExtensionsBase.Instance<IRankSystem>(StaticType.RankSystem).Current.Level >= Level)
            {
                State = ItemShopState.Priced;
                if (lastState == ItemShopState.Locked)
                {
                    isNew = true;
                }
            }

            // Always records the current state, so the next call can detect a change from Locked
            // to Priced.
            lastState = State;
        }
    }
}
