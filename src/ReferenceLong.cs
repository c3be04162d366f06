/*
 * Defines a reference with a default long value, a description and a maximum, plus ReferenceLongs,
 * a Unity-serialized list of them exposed as IReference. Only the default value goes to and from
 * dictionaries. Description and maximum come from Unity serialization alone.
 */
namespace CyreLor {

    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    [System.Serializable]
    public class ReferenceLong: ReferenceBase {
        [SerializeField]
        long defaultValue = 0;
        [SerializeField]
        private string description = string.Empty;
        /// <summary>
        /// Defaults to -1 and can only be read, through MaxValue.
        /// </summary>
        [SerializeField]
        private long maxValue = -1;
        public ReferenceLong(Dictionary<string, object> dictionary): base(dictionary) { }

        public long MaxValue {
            get { return maxValue; }
        }
        public string Description {
            get { return description; }
        }

        public long DefaultValue {
            get { return defaultValue; }
        }

        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();
            dictionary["defaultValue"] = defaultValue;
            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
            // Both directions use the "defaultValue" key, so a dictionary round trip keeps only
            // this field beyond the base data.
            defaultValue = dictionary.Extract<long>("defaultValue");
        }
    }

    [System.Serializable]
    public class ReferenceLongs: ReferenceCollection {
        [SerializeField]
        private List<ReferenceLong> items;
        public ReferenceLongs() { }
        public override List<IReference> Items {
            get { return items.Convert(); }
        }

        public override IReference CreateItem(Dictionary<string, object> dictionary) {
            return new ReferenceLong(dictionary);
        }

        public override void Save(List<IReference> list) {
            items = list.Convert<ReferenceLong>();
        }
    }
}
