using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// The analytics sink: named events with their parameters, ad views and purchases.
    /// </summary>
    public interface IAnalitycs : IStatic
    {
        bool Validate(IInAppItem item);

        void SendPurchase(IInAppItem item);

        void SendEvent(string eventName, Dictionary<string, object> data);

        void SendADS(string eventName, Dictionary<string, object> data);
    }
}
