/*
 * Serializable slot definition with a house flag and a numeric slot id, saved next to the base
 * reference data under the keys "isHouse" and "slotId".
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceCardSlot : Reference
    {
        /// <summary>
        /// Saved as a plain bool under "isHouse", unlike slotId, which is boxed as long.
        /// </summary>
        [SerializeField] private bool isHouse = false;
        /// <summary>
        /// Serialized under the key "slotId". That key name must match the one Deserealize reads.
        /// </summary>
        [SerializeField] private int slotId;

        public bool IsHouse { get => isHouse; private set => isHouse = value; }
        public int SlotId { get => slotId; private set => slotId = value; }

        public ReferenceCardSlot(Dictionary<string, object> dictionary) : base(dictionary)
        {

        }

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> dictionary = base.Serialize();
            dictionary["isHouse"] = this.isHouse;
            dictionary["slotId"] = (long)this.slotId;
            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
            this.isHouse = dictionary.Extract<bool>("isHouse");
            // Read as long and narrowed to int, mirroring the long that Serialize writes.
            this.slotId = (int)dictionary.Extract<long>("slotId");
        }
    }
}
