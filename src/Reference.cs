/*
 * Abstract base for named references. It adds a name and a prefab string to the icon data of
 * ReferenceIcon and writes them under "name" and "prefab". Both default to empty strings and are
 * Unity-serialized.
 */
namespace CyreLor {

    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    public abstract class Reference: ReferenceIcon {
        [SerializeField]
        private string name = string.Empty;
        [SerializeField]
        private string prefab = string.Empty;

        public Reference() { }
        public Reference(Dictionary<string, object> dictionary): base(dictionary) { }

        public string Prefab {
            get { return prefab; }
        }

        public virtual string Name {
            get { return name; }
            set { name = value; }
        }

        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();

            dictionary["name"] = name;
            dictionary["prefab"] = prefab;
            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            // A null dictionary leaves all fields untouched, including the base ones.
            if(dictionary == null) {
                return;
            }
            base.Deserealize(dictionary);

            name = dictionary.Extract<string>("name");
            prefab = dictionary.Extract<string>("prefab");
        }
    }
}
