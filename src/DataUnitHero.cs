/*
 * Holds one hero unit's current and bought state. Bought counts both the saved flag and a purchase
 * with a count above zero. A default hero starts as current and bought. Changes are sent through
 * Send, and the collection keeps a single current hero through SetCurrent.
 */
using System.Collections.Generic;
using CyreLor;
using UnityEngine;

namespace CyreLor
{
    public class DataUnitHero : Data
    {
        bool bought = false;
        DataPurchase dataPurchase;

        /// <summary>
        /// A default reference makes the unit current and bought. Every other unit starts with both
        /// false.
        /// </summary>
        public DataUnitHero(string id, IReference reference) : base(id, reference)
        {
            Current = this.Reference.IsDefault;
            if(Current)
            {
                bought = true;
            }
        }
        public DataUnitHero(Dictionary<string, object> data) : base(data) { }

        public bool Current { get; private set; }
        public bool Bought
        {
            // The setter writes only the flag. Setting false still reads true while the linked
            // purchase has a count above zero.
            get => bought || (DataPurchase != null && DataPurchase.Count > 0);
            set => bought = value;
        }
        /// <summary>
        /// Marks the flag as bought and sends the change before the base reward runs.
        /// </summary>
        public override bool Reward(IPrice price, IPayer payer)
        {
            bought = true;
            Send();
            return base.Reward(price, payer);
        }
        public bool Available(IPayer payer)
        {
            if (Bought || Reference.IsDefault)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Null when the reference has no PurchaseId. Otherwise the first lookup that is not null
        /// is cached.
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

        public new ReferenceUnitHero Reference => (ReferenceUnitHero)base.Reference;

        public void SetCurrent(bool value)
        {
            if (Current != value)
            {
                Current = value;
                Send();
            }
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            
            Current = data.Extract<bool>("current");
            bought = data.Extract<bool>("bought");
        }

        public override Dictionary<string, object> Serialize()
        {
            var result = base.Serialize();
            result["current"] = Current;
            // Saves the computed Bought. A purchase counted at save time is therefore restored as
            // the plain flag on load.
            result["bought"] = Bought;
            return result;
        }

        /// <summary>
        /// Looks the purchase up again instead of using the cache. It logs an error and returns an
        /// empty string when the lookup fails.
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
