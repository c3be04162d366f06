/*
 * Holds one season's saved state: whether it is the current season and whether it was bought.
 * Availability combines the bought flag, the default flag, the linked purchase and the reference
 * requirement. The collection switches seasons through SetCurrent, which sends a change only when
 * the flag actually flips.
 */
using System.Collections.Generic;
using CyreLor;
using UnityEngine;

namespace CyreLor
{
    public class DataSeason : Data
    {
        DataPurchase dataPurchase;

        /// <summary>
        /// A season built from its reference starts as current only if the reference marks it as
        /// the default.
        /// </summary>
        public DataSeason(string id, IReference reference) : base(id, reference)
        {
            Current = this.Reference.IsDefault;
        }

        public DataSeason(Dictionary<string, object> data) : base(data) { }

        public bool Current { get; private set; }
        public bool Bought { get; set; }


        public override bool Reward(IPrice price, IPayer payer)
        {
            Bought = true;
            Send();
            return base.Reward(price, payer);
        }
        public bool Available(IPayer payer)
        {
            if (Bought || Reference.IsDefault)
            {
                return true;
            }
            if (this.DataPurchase != null)
            {
                // Because && binds tighter than ||, this is true when the purchase count is above
                // zero, or when the requirement id is non-empty and the check passes. An empty
                // requirement id never unlocks the season here.
                bool available = (this.DataPurchase.Count > 0 || !this.Reference.Requirement.Id.IsNullOrEmpty() && this.Reference.Requirement.Check(payer));
                return available;
            }
            else
            {
                return this.Reference.Requirement.Check(payer);
            }
        }
        /// <summary>
        /// Returns null when the reference has no PurchaseId. Otherwise it caches the first lookup
        /// that returns something other than null.
        /// </summary>
        public DataPurchase DataPurchase
        {
            get
            {
                if (Reference.PurchaseId.IsNullOrEmpty()) return null;
                if (dataPurchase == null)
                {
                    dataPurchase = ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, Reference.PurchaseId);
                }
                return dataPurchase;
            }
        }

        public new ReferenceSeason Reference => (ReferenceSeason)base.Reference;

        /// <summary>
        /// Sends a change only when the value actually differs, so setting it to the same value
        /// again makes no notification.
        /// </summary>
        public void SetCurrent(bool value)
        {
            if (Current != value)
            {
                Current = value;
                Send();
            }
        }

        /// <summary>
        /// Restores the two flags from the "current" and "bought" keys that Serialize writes.
        /// </summary>
        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            
            Current = data.Extract<bool>("current");
            Bought = data.Extract<bool>("bought");
        }

        public override Dictionary<string, object> Serialize()
        {
            var result = base.Serialize();
            result["current"] = Current;
            result["bought"] = Bought;
            return result;
        }


        /// <summary>
        /// Looks the purchase up again instead of using the cached DataPurchase. It logs an error
        /// and returns an empty string when the lookup fails.
        /// </summary>
        public string GetFullPrice()
        {
            DataPurchase data = ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, Reference.PurchaseId);

            if (data == null)
            {
                Debug.LogError("Failed to get price for " + Id);
                return string.Empty;
            }
            return data.FullPrice;
        }
    }
}
