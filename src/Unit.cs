/*
 * A ScriptableObject, created from the Entity/Unit menu, that describes one unit and serves it
 * through IUnitEntity, IResearchEntity and IBattleEntity. EntitiesContainer holds units in a
 * serialized array and sends them to the UI, either as a list after sign-in or one at a time by
 * index. Apart from the PrimaryWeapon cast, every member stores or returns a field.
 */
using UnityEngine;

namespace CyreLor
{
    [CreateAssetMenu(menuName = "Entity/Unit")]
    public class Unit : ScriptableObject, IUnitEntity, IResearchEntity, IBattleEntity
    {
        [SerializeField]
        private int id = 0;
        [SerializeField]
        private string title = string.Empty;
        [SerializeField]
        private UIItemType type = UIItemType.None;
        [SerializeField]
        private string description = string.Empty;
        [SerializeField]
        private string icon = string.Empty;
        [SerializeField]
        private Settings settings = null;


        [SerializeField]
        private string prefabBase = string.Empty;
        [SerializeField]
        private string prefabBattle = string.Empty;
        /// <summary>
        /// Typed as the concrete WeaponEntity, a Unity object type that can be assigned in the
        /// inspector; PrimaryWeapon exposes it as IWeaponEntity.
        /// </summary>
        [SerializeField]
        private WeaponEntity primaryWeapon = null;

        /// <summary>
        /// Starts null, and Cost has no setter, so it stays null unless assigned in the inspector.
        /// </summary>
        [SerializeField]
        private Cost cost = null;
        /// <summary>
        /// Unlike ShopEntity, this is a plain serialized field: setting State changes only this
        /// asset in memory and writes no save data.
        /// </summary>
        [SerializeField]
        private ItemShopState state = ItemShopState.Locked;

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

        public string Subfolder
        {
            get
            {
                // Subfolder is the fixed string Units for every unit.
                return "Units";
            }
        }

        public string Name
        {
            get
            {
                // Name reads and writes the serialized title.
                return title;
            }

            set
            {
                title = value;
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
        public Settings Settings
        {
            get
            {
                return settings;
            }

            set
            {
                settings = value;
            }
        }
        public IWeaponEntity PrimaryWeapon
        {
            get
            {
                return primaryWeapon;
            }

            set
            {
                // The setter casts to WeaponEntity. Null is accepted, and any other IWeaponEntity
                // implementation throws InvalidCastException.
                primaryWeapon = (WeaponEntity)value;
            }
        }

        public UIItemType ItemType
        {
            get
            {
                return type;
            }

            set
            {
                type = value;
            }
        }

        public ItemShopState State
        {
            get
            {
                return state;
            }

            set
            {
                state = value;
            }
        }

        public Cost Cost
        {
            get
            {
                return cost;
            }
        }
    }
}
