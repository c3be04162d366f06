/*
 * A ScriptableObject, created from the Entity/Weapon menu, that holds one weapon's definition.
 * EntitiesContainer loads these assets from Resources, indexes them by ID, picks defaults per
 * Slot, and sends ID, WeaponClass and Slot with its weapon messages. The remaining fields are
 * display texts, Settings and prefab names.
 */
using UnityEngine;

namespace CyreLor
{
    [CreateAssetMenu(menuName = "Entity/Weapon")]
    public class WeaponEntity : ScriptableObject, IWeaponEntity
    {
        /// <summary>
        /// EntitiesContainer looks weapons up by this ID and matches each to the shop entity with
        /// the same ID. When two weapons share an ID, only the first enters its dictionary.
        /// </summary>
        [SerializeField]
        private int id = 0;
        [SerializeField]
        private WeaponClass weaponClass;
        /// <summary>
        /// Decides which weapons GetDefaultWeaponInSlot considers; with no value assigned it holds
        /// the enum's zero value.
        /// </summary>
        [SerializeField]
        private WeaponSlot slot;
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
        /// Id is ID as a decimal string, so 12 gives the text 12; it has no setter of its own.
        /// </summary>
        public string Id
        {
            get
            {
                return ID.ToString();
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

        public string Subfolder
        {
            get
            {
                // Subfolder is the slot's enum name, so moving a weapon to another slot changes
                // that string.
                return slot.ToString();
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

        /// <summary>
        /// Name is backed by the serialized title, not the asset's Unity name.
        /// </summary>
        public string Name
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

        public WeaponClass WeaponClass
        {
            get
            {
                return weaponClass;
            }

            set
            {
                weaponClass = value;
            }
        }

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
    }
}
