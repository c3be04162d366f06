// Stand-in for Unity IAP's products: Product, its definition and metadata, the collection and ProductType.
using System;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId => id;
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string localizedTitle, decimal localizedPrice, string isoCurrencyCode)
        {
            this.localizedTitle = localizedTitle;
            this.localizedPrice = localizedPrice;
            this.isoCurrencyCode = isoCurrencyCode;
        }

        public string localizedTitle { get; }
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; }
    }

    public class Product
    {
        public Product(ProductDefinition definition)
        {
            this.definition = definition;
            // Metadata is fixed here: the id as the title, 0.99 as the price and USD as the
            // currency, whereas Unity IAP takes these from the store.
            metadata = new ProductMetadata(definition.id, 0.99m, "USD");
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase => true;
        /// <summary>Null until the product is paid.</summary>
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        public ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product[] all { get; }

        public Product WithID(string id)
        {
            return Array.Find(all, p => p.definition.id == id);
        }
    }
}
