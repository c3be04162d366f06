/*
 * Slot reference with no data of its own; Serialize and Deserealize only pass through to the base
 * class.
 */
using System.Collections.Generic;

namespace CyreLor {
    [System.Serializable]
    public class ReferenceSlot : Reference {
        public ReferenceSlot(Dictionary<string, object> dictionary) : base(dictionary) {}

        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();
            
            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);

        }
    }
}  
