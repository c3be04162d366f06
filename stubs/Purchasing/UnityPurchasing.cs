// Stand-in for Unity IAP's UnityPurchasing: a store that knows the builder's products and answers every purchase unpaid.
using System;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new Product[builder.Products.Count];
            for (int i = 0; i < products.Length; i++)
            {
                products[i] = new Product(builder.Products[i]);
            }
            listener.OnInitialized(new FakeStoreController(listener, new ProductCollection(products)), new FakeStoreExtensions());
        }
    }

    internal class FakeStoreController : IStoreController
    {
        private readonly IStoreListener listener;

        public FakeStoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            if (!FakeStore.PayNextPurchase)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }

            FakeStore.PayNextPurchase = false;
            product.transactionID = "fake-" + Guid.NewGuid().ToString("N");
            product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"fake\"}";
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}

/// <summary>
/// Test-only switch of the billing stand-in (global namespace). Nothing but a test's own call sets it.
/// </summary>
public static class FakeStore
{
    /// <summary>
    /// When true, the next purchase is paid (ProcessPurchase with a receipt); that purchase clears it.
    /// </summary>
    public static bool PayNextPurchase;
}
