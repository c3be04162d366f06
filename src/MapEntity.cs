/*
 * A ScriptableObject asset, created from the Entity/Map menu, that describes one map: its ID,
 * texts, path, availability, location, themes and battle flag. The two sprite properties are the
 * only members that do work. Each asks the IResourcesLoader in the static container for a sprite
 * under Textures/UI/Maps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [CreateAssetMenu(menuName = "Entity/Map")]
    public class MapEntity : ScriptableObject, IMapEntity
    {
        [SerializeField]
        private int id;
        [SerializeField]
        private string picture = string.Empty;
        [SerializeField]
        private string title = string.Empty;
        [SerializeField]
        private UIItemType type = UIItemType.None;
        [SerializeField]
        private string description = string.Empty;
        [SerializeField]
        private string icon = string.Empty;
        /// <summary>
        /// mapType, path, location, themes and isBattle have getters only, so they are set in the
        /// inspector.
        /// </summary>
        [SerializeField]
        private MapType mapType;
        [SerializeField]
        private string path = string.Empty;
        [SerializeField]
        private bool isAvailable = true;
        /// <summary>
        /// New assets start with this location string, and Location returns it unchanged.
        /// </summary>
        [SerializeField]
        private string location = "iMoscow";
        /// <summary>
        /// Themes returns this same list object, so a caller that changes the list changes the
        /// asset's data.
        /// </summary>
        [SerializeField]
        private List<MapTheme> themes;
        [SerializeField]
        private bool isBattle;

        public string Location
        {
            get
            {
                return location;
            }
        }
        /// <summary>
        /// isAvailable defaults to true and has a public setter, so code may switch availability at
        /// runtime.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                return isAvailable;
            }

            set
            {
                isAvailable = value;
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

        public Sprite PictureSprite
        {
            // Loads again on every read and caches nothing. A picture value of forest resolves to
            // Textures/UI/Maps/forest.
            get
            {
                return ExtensionsBase.Instance<IResourcesLoader>(StaticType.ResourcesLoader).Load<Sprite>("Textures/UI/Maps/" + picture);
            }
        }

        public Sprite IconSprite
        {
            // Uses the same folder with the icon field, so a change through Icon's setter changes
            // which sprite the next read loads.
            get
            {
                return ExtensionsBase.Instance<IResourcesLoader>(StaticType.ResourcesLoader).Load<Sprite>("Textures/UI/Maps/" + icon);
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

        public MapType MapType
        {
            get
            {
                return mapType;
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

        public string Path
        {
            get
            {
                return path;
            }
        }

        public List<MapTheme> Themes
        {
            get
            {
                return themes;
            }
        }

        public bool IsBattle
        {
            get
            {
                return isBattle;
            }
        }
    }
}
