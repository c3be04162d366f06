/*
 * Defines department references with a type, settings, upgrades and a room reference, plus an
 * upgrade collection and the upgrade reference itself. The department's Serialize and Deserealize
 * only pass through to the base, so its extra fields are carried by Unity serialization alone. An
 * upgrade writes its settings under "settings".
 */
namespace CyreLor {

    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;


    [System.Serializable]
    public class ReferenceDepartment: Reference {
        [SerializeField]
        private DepartmentType departmentType;
        [SerializeField]
        private Settings settings;
        [SerializeField]
        private ReferenceUpgrades upgrades;
        /// <summary>
        /// String exposed read-only through RoomReference; empty by default.
        /// </summary>
        [SerializeField]
        private string roomReference = string.Empty;
        public ReferenceDepartment(Dictionary<string, object> dictionary): base(dictionary) { }
        public string RoomReference {
            get { return roomReference; }
        }
        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();

            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
        }
    }


    [System.Serializable]
    public class ReferenceUpgrades: ReferenceCollection {
        [SerializeField]
        private List<ReferenceUpgrade> items;
        public ReferenceUpgrades() { }
        public override List<IReference> Items {
            get { return items.Convert(); }
        }

        public override IReference CreateItem(Dictionary<string, object> dictionary) {
            return new ReferenceUpgrade(dictionary);
        }

    }


    [System.Serializable]
    public class ReferenceUpgrade: Reference {
        [SerializeField]
        private Settings settings;
        public ReferenceUpgrade(Dictionary<string, object> dictionary): base(dictionary) {

        }

        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();
            // An empty Settings is assigned here if none exists, so after a Serialize call the
            // field is no longer null.
            if(settings == null) {
                settings = new Settings();
            }
            dictionary["settings"] = settings.Serialize();
            return dictionary;
        }

        /// <summary>
        /// Reads only the base fields; settings is not restored from the dictionary.
        /// </summary>
        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);

            
        }
    }
}
