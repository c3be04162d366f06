/*
 * Defines a reference with a default string value, plus ReferenceStrings, a Unity-serialized list
 * of them. The value round-trips under the "defaultValue" key. The collection converts its list to
 * IReference items on read and replaces it with converted items on Save.
 */
namespace CyreLor {

    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    [System.Serializable]
    public class ReferenceString: ReferenceBase {
        /// <summary>
        /// An empty string until Unity serialization or Deserealize assigns it.
        /// </summary>
        [SerializeField]
        string defaultValue = string.Empty;

        public ReferenceString(Dictionary<string, object> dictionary): base(dictionary) { }

        public string DefaultValue {
            get { return defaultValue; }
        }

        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();
            dictionary["defaultValue"] = defaultValue;
            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
            defaultValue = dictionary.Extract<string>("defaultValue");
        }
    }

    [System.Serializable]
    public class ReferenceStrings: ReferenceCollection {
        [SerializeField]
        private List<ReferenceString> items;
        public ReferenceStrings() { }
        public override List<IReference> Items {
            get { return items.Convert(); }
        }

        public override IReference CreateItem(Dictionary<string, object> dictionary) {
            return new ReferenceString(dictionary);
        }

        /// <summary>
        /// The incoming list replaces the stored one entirely.
        /// </summary>
        public override void Save(List<IReference> list) {
            items = list.Convert<ReferenceString>();
        }
    }
}
