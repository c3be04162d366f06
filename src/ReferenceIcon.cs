/*
 * Abstract base that adds an icon name to ReferenceBase, stored under "icon", and builds variant
 * icon names from it.
 */
namespace CyreLor {

    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public abstract class ReferenceIcon: ReferenceBase {
        [SerializeField]
        private string icon = string.Empty;
        public ReferenceIcon(Dictionary<string, object> dictionary): base(dictionary) { }
        public ReferenceIcon() { }
        /// <summary>
        /// Appends "_type" and "_quality" only for non-empty parts. Icon "sword" with type "big"
        /// gives "sword_big"; adding quality "gold" gives "sword_big_gold".
        /// </summary>
        public virtual string GetIcon(string type, string quality = "") {
            return Icon + (type.IsNullOrEmpty() ? string.Empty : "_" + type) + (quality.IsNullOrEmpty() ? string.Empty : "_" + quality);
        }

        public virtual string Icon {
            get { return icon; }
            set {
                icon = value;
            }
        }

        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();
            dictionary["icon"] = icon;
            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            // A null dictionary leaves the icon and base fields unchanged.
            if(dictionary == null) {
                return;
            }
            base.Deserealize(dictionary);
            icon = dictionary.Extract<string>("icon");
        }
    }
}
