/*
 * Defines an action priced by an ad placement and a typed collection of such actions. The action
 * adds no dictionary keys beyond its base. The collection converts between its concrete list and
 * the generic IReference list that the base collection works with.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceActionADS : ReferenceActionBase
    {
        [SerializeField]
        private ReferencePriceAds price;

        public ReferenceActionADS (Dictionary<string, object> dictionary) : base (dictionary)
        {

        }

        public override IPrice Price
        {
            get
            {
                return price;
            }
        }

        public override Dictionary<string, object> Serialize ()
        {
            Dictionary<string, object> dictionary = base.Serialize ();

            return dictionary;
        }

        public override void Deserealize (Dictionary<string, object> dictionary)
        {
            base.Deserealize (dictionary);
        }
    }

    [System.Serializable]
    public class ReferenceActionsADS : ReferenceCollection
    {
        [SerializeField]
        private List<ReferenceActionADS> items;

        public override List<IReference> Items
        {
            get
            {
                // A null list, such as when nothing was assigned, is replaced with an empty one,
                // so callers get an empty result instead of an exception.
                if (this.items == null)
                {
                    this.items = new List<ReferenceActionADS> ();
                }
                return this.items.Convert<IReference> ();
            }
        }

        public void SetList (List <ReferenceActionADS> list)
        {
            this.items = list;
        }

        public override void Save(List<IReference> list)
        {
            items = list.Convert<ReferenceActionADS> ();
        }

        public override IReference CreateItem (Dictionary<string, object> dictionary)
        {
            return new ReferenceActionADS (dictionary);
        }
    }
}
