/*
 * A static service that takes a purchase request by product id.
 */
namespace CyreLor
{
    public interface IInAppListener : IStatic
    {
        void BuyPurchase(string id);
    }
}
