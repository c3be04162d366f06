/*
 * Collection of DataPurchase entries for the Purchases reference type. Each new item is built from
 * a saved dictionary or from a reference, taking the current item count as its id.
 */
namespace CyreLor {
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class DataPurchases: DataCollection {
        public DataPurchases() { }

        protected override ReferenceType ReferenceType {
            get { return ReferenceType.Purchases; }
        }

        protected override Data Create(Dictionary<string, object> dictionary) {
            return new DataPurchase(dictionary);
        }

        protected override Data Create(IReference reference) {
            return new DataPurchase(Items.Count.ToString(), reference);
        }
    }
}
