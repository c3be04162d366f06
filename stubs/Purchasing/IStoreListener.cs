// Stand-in for Unity IAP's listener contract: IStoreListener, IStoreController, IExtensionProvider and their arguments.
namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        /// <summary>
        /// Unity IAP's controller also has ConfirmPendingPurchase; without it, a purchase left
        /// Pending here cannot be confirmed through this interface.
        /// </summary>
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }
}
