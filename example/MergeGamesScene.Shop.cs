using System.Text.Json;
using CyreLor;
using CyreLor.Purchasing;
using UnityEngine;

namespace Example
{
    public static partial class MergeGamesScene
    {
        /// <summary>
        /// The store listener that sells the purchases. A purchase's store fields (place,
        /// product type, sale timer) are inspector fields only, kept under "store" by id in
        /// Resources/Data/MergeGames/purchases.json; the shops' resource bar shows gold and gems.
        /// </summary>
        private static void AddShop(GameObject services)
        {
            services.AddComponent<InAppListener>();
            JsonElement store = JsonDocument.Parse(Resources.Load<TextAsset>("Data/MergeGames/purchases").text).RootElement.GetProperty("store");
            foreach (JsonProperty purchase in store.EnumerateObject())
            {
                JsonUtility.FromJsonOverwrite(purchase.Value.GetRawText(), ReferenceType.Purchases.GetRef<ReferencePurchase>(purchase.Name));
            }
            Prefabs.Fill(services.GetComponent<ReferencesContainerMergeGames>(), "{\"resources\": {\"filterShops\": [\"resources.gold\", \"resources.gems\"]}}");
        }
    }
}
