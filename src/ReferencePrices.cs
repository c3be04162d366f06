/*
 * Holds a mixed list of price and reward entries. CreateItem reads each dictionary's priceType, as
 * written by ReferencePrice.Serialize, to build the matching subclass, and Pay charges every entry
 * in order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ReferencePrices : ReferenceCollection
    {
        [SerializeField]
        private List<ReferencePrice> items;

        public override List<IReference> Items
        {
            get
            {
                // Replacing a null list with an empty one keeps Items from returning null.
                if (this.items == null)
                {
                    this.items = new List<ReferencePrice> ();
                }

                return this.items.Convert<IReference> ();
            }
        }

        public void SetList(List<ReferencePrice> list)
        {
            this.items = list;
        }

        public override void Save (List< IReference > list)
        {
            items = list.Convert < ReferencePrice > ();
        }

        /// <summary>
        /// Stops at the first entry whose Pay returns false. Entries already paid are not undone,
        /// so false means only that at least one entry failed.
        /// </summary>
        public bool Pay (IPayer payer)
        {
            foreach (ReferencePrice price in items) 
            {
                if (! price.Pay (payer)) 
                {
                    return false;
                }
            }

            return true;
        }

        public override IReference CreateItem (Dictionary<string, object> dictionary)
        {
            string type = dictionary.Extract<string> ("priceType");

            IReference result = null;
            // For example, "price.ads" builds a ReferencePriceAds. A missing or unlisted priceType
            // matches no case and leaves result null.
            switch (type) 
            {
                case "price.resource":
                    result = new ReferencePriceResource(dictionary);
                    break;
                    case "price.ads":
                    result = new ReferencePriceAds(dictionary);
                    break;

                case "reward.slot":
                    result = new ReferenceRewardSlot(dictionary);
                    break;
                case "reward.spawn":
                    result = new ReferenceRewardSpawn(dictionary);
                    break;
                case "reward.resource":
                    result = new ReferenceRewardResource(dictionary);
                    break;
                case "reward.universal":
                    result = new ReferenceRewardUniversal(dictionary);
                    break;
            }

            // A null result is logged together with the type string and then returned unchanged.
            if (result == null)
            {
                Debug.LogErrorFormat("Try create price '{0}'! Result: {1}", type, result == null ? null : result.Id);
            }

            return result;
        }
    }
}
