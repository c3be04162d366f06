/*
 * A ScriptableObject, created from the Entity/TipItem menu, that holds one tip's data for the UI:
 * level, ID, title, icon name, description, type and reading time. It does no work beyond storing
 * and returning these fields.
 */
using UnityEngine;

namespace CyreLor.UI
{
    [CreateAssetMenu(menuName = "Entity/TipItem")]
    public class TipEntity : ScriptableObject, ITipEntity
    {
        [SerializeField]
        private int level = 0;
        /// <summary>
        /// New tips start with ID -1 rather than 0.
        /// </summary>
        [SerializeField]
        private int id = -1;
        [SerializeField]
        private string title = string.Empty;
        /// <summary>
        /// New tips default to 5.0 for TimeToReading; the class only stores the number and gives it
        /// no unit.
        /// </summary>
        [SerializeField]
        private float timeToReading = 5.0f;
        [SerializeField]
        private string icon = string.Empty;
        [SerializeField]
        private string description = string.Empty;
        [SerializeField]
        private TipType type = TipType.None;
        [SerializeField]
        private UIItemType itemType = UIItemType.ItemTip;

        public float TimeToReading
        {
            get
            {
                return timeToReading;
            }

            set
            {
                timeToReading = value;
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

        public TipType Type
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
        /// Name returns the asset's Unity name, not the serialized title that Title returns.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Description and ItemType have no setters here, so no property writes them.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
        }

        public UIItemType ItemType
        {
            get
            {
                return itemType;
            }
        }
    }
}
