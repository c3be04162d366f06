/*
 * Defines a worker reference that adds no fields of its own to Reference. Serialize and
 * Deserealize only pass through to the base, so it carries just the name, prefab and icon data.
 */
namespace CyreLor {

    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    [System.Serializable]
    public class ReferenceWorker: Reference {
        public ReferenceWorker(Dictionary<string, object> dictionary): base(dictionary) { }

        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();
            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
        }
    }
}
