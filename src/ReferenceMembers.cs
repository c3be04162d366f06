/*
 * Defines member references that add nothing to ReferenceBase, plus ReferenceMembers, a
 * Unity-serialized list of them. The collection converts its list to IReference items on read and
 * builds new members from dictionaries. On Save it replaces its list with the given items
 * converted to ReferenceMember.
 */
namespace CyreLor {

    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    [System.Serializable]
    public class ReferenceMember: ReferenceBase {
        public ReferenceMember() { }
        public ReferenceMember(Dictionary<string, object> dictionary) : base(dictionary) { }

        /// <summary>
        /// Writes exactly the base data, with no extra keys.
        /// </summary>
        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();
            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
        }
    }

    [System.Serializable]
    public class ReferenceMembers: ReferenceCollection {
        [SerializeField]
        private List<ReferenceMember> items;
        public ReferenceMembers() { }
        public override List<IReference> Items {
            get { return items.Convert(); }
        }

        public override IReference CreateItem(Dictionary<string, object> dictionary) {
            return new ReferenceMember(dictionary);
        }

        public override void Save(List<IReference> list) {
            items = list.Convert<ReferenceMember>();
        }
    }
}
