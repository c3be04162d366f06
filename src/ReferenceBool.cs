/*
 * Defines a reference holding a default boolean value, plus ReferenceBools, a Unity-serialized
 * list of them. The collection exposes its items as IReference through Convert and builds new ones
 * from dictionaries. On Save it replaces its stored list with each entry converted back to
 * ReferenceBool.
 */
namespace CyreLor {

    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    [System.Serializable]
    public class ReferenceBool: ReferenceBase {
        [SerializeField]
        bool defaultValue = false;

        public ReferenceBool(Dictionary<string, object> dictionary): base(dictionary) { }

        public bool DefaultValue {
            get { return defaultValue; }
        }

        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();
            dictionary["defaultValue"] = defaultValue;
            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
            defaultValue = dictionary.Extract<bool>("defaultValue");
        }
    }

    [System.Serializable]
    public class ReferenceBools: ReferenceCollection {
        [SerializeField]
        private List<ReferenceBool> items;
        public ReferenceBools() { }
        public override List<IReference> Items {
            get { return items.Convert(); }
        }

        public override IReference CreateItem(Dictionary<string, object> dictionary) {
            return new ReferenceBool(dictionary);
        }

        public override void Save(List<IReference> list) {
            // The whole list is replaced, not merged.
            items = list.Convert<ReferenceBool>();
        }
    }
}
