// Stand-in for Unity IAP's SubscriptionManager and SubscriptionInfo: every product reports not subscribed.
using System;

namespace UnityEngine.Purchasing
{
    public enum Result
    {
        True,
        False,
        Unsupported
    }

    public class SubscriptionManager
    {
        private readonly Product product;

        public SubscriptionManager(Product product, string introductoryPriceInfo)
        {
            this.product = product;
        }

        public SubscriptionInfo getSubscriptionInfo()
        {
            // No receipt is read, so a product without one still gets info here, whereas Unity
            // IAP's manager throws.
            return new SubscriptionInfo(product.definition.id);
        }
    }

    public class SubscriptionInfo
    {
        private readonly string productId;

        public SubscriptionInfo(string productId)
        {
            this.productId = productId;
        }

        public string getProductId() => productId;
        public DateTime getPurchaseDate() => DateTime.MinValue;
        public DateTime getExpireDate() => DateTime.MinValue;
        public Result isSubscribed() => Result.False;
        public Result isExpired() => Result.True;
        public Result isCancelled() => Result.False;
        public Result isFreeTrial() => Result.False;
        public Result isAutoRenewing() => Result.False;
        public TimeSpan getRemainingTime() => TimeSpan.Zero;
        public Result isIntroductoryPricePeriod() => Result.False;
        public string getIntroductoryPrice() => "not available";
        public TimeSpan getIntroductoryPricePeriod() => TimeSpan.Zero;
        public long getIntroductoryPricePeriodCycles() => 0;
    }
}
