// Stand-in for Unity IAP's ConfigurationBuilder and StandardPurchasingModule: they only collect the product ids.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            // The module is ignored here, whereas Unity IAP builds the configuration from it.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }
}
