/*
 * A ScriptableObject asset, created from the Entity/Item menu, that stores one customizable item:
 * its ID, display texts, icon name, Settings and two prefab names. All of these can be edited in
 * the inspector and through the IItemEntity properties. CustomizeType is the only one without a
 * setter, so no property writes it.
 */
using UnityEngine;

namespace CyreLor
{
    [CreateAssetMenu(menuName = "Entity/Item")]
    public class ItemEntity : ScriptableObject, IItemEntity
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
        /// <summary>
        /// New assets default to Wheels. Subfolder returns this enum member's name, so renaming the
        /// member changes that string.
        /// </summary>
        [SerializeField]
        private CustomizeType customizeType = CustomizeType.Wheels;
        /// <summary>
        /// Null until assigned in the inspector or through the Settings property.
        /// </summary>
        [SerializeField]
        private Settings settings = null;

        /// <summary>
        /// PrefabBase and PrefabBattle hold prefab names as plain strings; nothing here checks or
        /// loads them.
        /// </summary>
        [SerializeField]
        private string prefabBase = string.Empty;
        [SerializeField]
        private string prefabBattle = string.Empty;


        public CustomizeType CustomizeType
        {
            get
            {
                return customizeType;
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
                return CustomizeType.ToString();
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
        /// Name is backed by the serialized title, not by the asset's Unity name.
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
    }
}
