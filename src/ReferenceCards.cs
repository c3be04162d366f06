/*
 * Serializable list of ReferenceCard items, exposed through the generic IReference collection
 * interface, with a factory that builds cards from dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceCards : ReferenceCollection
    {
        [SerializeField] private List<ReferenceCard> items;

        public override List<IReference> Items
        {
            get
            {
                // A null list is replaced with an empty one before conversion, so Items works even
                // before any SetList or Save.
                if (items == null)
                {
                    items = new List<ReferenceCard>();
                }
                return items.Convert<ReferenceCard>();
            }
        }

        public void SetList(List<ReferenceCard> list)
        {
            this.items = list;
        }

        public override void Save(List<IReference> list)
        {
            this.items = list.Convert<ReferenceCard>();
        }

        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceCard(dictionary);
        }
    }
}
