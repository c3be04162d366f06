/*
 * Serializable list of ReferenceCardSlot items. It uses the same lazy empty Items, direct SetList,
 * converting Save and dictionary factory as the card list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceCardsSlots : ReferenceCollection
    {
        [SerializeField] private List<ReferenceCardSlot> items;

        public override List<IReference> Items
        {
            get
            {
                if (items == null)
                {
                    items = new List<ReferenceCardSlot>();
                }
                return items.Convert<ReferenceCardSlot>();
            }
        }

        /// <summary>
        /// Keeps the caller's list object as it is, so later edits to that list show up here; Save
        /// goes through Convert instead.
        /// </summary>
        public void SetList(List<ReferenceCardSlot> list)
        {
            this.items = list;
        }

        public override void Save(List<IReference> list)
        {
            this.items = list.Convert<ReferenceCardSlot>();
        }

        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceCardSlot(dictionary);
        }
    }
}
