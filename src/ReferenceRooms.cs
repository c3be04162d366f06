/*
 * Defines room references, which add nothing to the base Reference data, plus two Unity-serialized
 * collections: ReferenceRooms and ReferenceDepartments. Each collection exposes its list as
 * IReference items and builds a new entry from a dictionary with CreateItem. On Save each replaces
 * its list with the given items converted to its own element type.
 */
namespace CyreLor {

    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    public class ReferenceRoom: Reference {
        public ReferenceRoom(Dictionary<string, object> dictionary): base(dictionary) { }

        /// <summary>
        /// Writes only the name, prefab and icon keys, plus whatever ReferenceBase adds.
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
    public class ReferenceRooms: ReferenceCollection {
        [SerializeField]
        private List<ReferenceRoom> items;
        public ReferenceRooms() { }
        public override List<IReference> Items {
            get { return items.Convert(); }
        }

        public override IReference CreateItem(Dictionary<string, object> dictionary) {
            return new ReferenceRoom(dictionary);
        }

        public override void Save(List<IReference> list) {
            items = list.Convert<ReferenceRoom>();
        }

    }

    [System.Serializable]
    public class ReferenceDepartments: ReferenceCollection {
        [SerializeField]
        private List<ReferenceDepartment> items;
        public ReferenceDepartments() { }
        public override List<IReference> Items {
            get { return items.Convert(); }
        }

        public override IReference CreateItem(Dictionary<string, object> dictionary) {
            return new ReferenceDepartment(dictionary);
        }

        public override void Save(List<IReference> list) {
            items = list.Convert<ReferenceDepartment>();
        }

    }
}
