/*
 * Defines scene references used as map entities, plus the ReferenceScenes collection. A scene
 * carries themes, a battle flag, a map type, description, picture and path strings, availability
 * and a location. Picture and icon sprites are loaded through the shared resources loader each
 * time the property is read. Dictionary serialization covers every serialized field except themes,
 * with the map type stored as a long.
 */
namespace CyreLor {

    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    public class ReferenceScene: Reference, IMapEntity {
        [SerializeField]
        private List<MapTheme> themes;
        [SerializeField]
        private bool isBattle;
        [SerializeField]
        private MapType mapType;
        [SerializeField]
        private string description = string.Empty;
        [SerializeField]
        private string picture = string.Empty;
        [SerializeField]
        private string path = string.Empty;
        [SerializeField]
        private bool isAvailable = true;
        /// <summary>
        /// Default location string, used until Unity serialization or Deserealize assigns another.
        /// </summary>
        [SerializeField]
        private string location = "iMoscow";
        public ReferenceScene(Dictionary<string, object> dictionary): base(dictionary) {
           
        }
		/// <summary>
		/// Parameterless constructor that keeps every field at its declared default.
		/// </summary>
		public ReferenceScene() {}

        public string Location {
            get { return location; }
        }
        public bool IsAvailable {
            get { return isAvailable; }
            set { isAvailable = value; }
        }
        /// <summary>
        /// ID has no serialized backing field, so neither Unity nor Serialize saves it.
        /// </summary>
        public int ID { get; set; }
        public string Description {
            get { return description; }
            set { description = value; }
        }

		public Sprite PictureSprite
		{
			// Nothing is cached; every read makes a new Load call on the loader instance.
			get { return StaticType.ResourcesLoader.Instance<IResourcesLoader>().Load<Sprite>(picture); }
		}

		public Sprite IconSprite {
            get { return StaticType.ResourcesLoader.Instance<IResourcesLoader>().Load<Sprite>(Icon); }
        }

 

        public MapType MapType {
            get { return mapType; }
        }

        public UIItemType ItemType {
            // Always reports ItemMap, whatever the scene's data.
            get { return UIItemType.ItemMap; }
        }

        public string Path {
            get { return path; }
        }
        public List<MapTheme> Themes {
            get { return themes; }
        }
        public bool IsBattle {
            get { return isBattle; }
        }

        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();
            dictionary["description"] = description;
            dictionary["path"] = path;
            dictionary["picture"] = picture;
            dictionary["isBattle"] = isBattle;
            dictionary["mapType"] = (long)mapType;
            dictionary["isAvailable"] = isAvailable;
            dictionary["location"] = location;
            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);

            description = dictionary.Extract<string>("description");
            path = dictionary.Extract<string>("path");
            picture = dictionary.Extract<string>("picture");
            isBattle = dictionary.Extract<bool>("isBattle");
            // The stored long is cast back to MapType, mirroring the cast in Serialize.
            mapType = (MapType)dictionary.Extract<long>("mapType");
            isAvailable = dictionary.Extract<bool>("isAvailable");
            location = dictionary.Extract<string>("location");
        }
    }


    [System.Serializable]
    public class ReferenceScenes: ReferenceCollection {
        [SerializeField]
        private List<ReferenceScene> items;
        public ReferenceScenes() { }
        public override List<IReference> Items {
            get { return items.Convert(); }
        }

        /// <summary>
        /// Builds a ReferenceScene from each dictionary. Items are read from the Unity-serialized
        /// list.
        /// </summary>
        public override IReference CreateItem(Dictionary<string, object> dictionary) {
            return new ReferenceScene(dictionary);
        }
    }
}
