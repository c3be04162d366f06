/*
 * Default analytics sink keyed to StaticType.Analitycs: Validate accepts every item, and the
 * purchase, event and ad senders are empty virtuals for subclasses to fill.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class AnalitycsBase : StaticBehaviour, IAnalitycs
    {
        public override StaticType StaticType => StaticType.Analitycs;

        public virtual bool Validate(IInAppItem item)
        {
            return true;
        }

        public virtual void SendPurchase(IInAppItem item)
        {

        }
        public virtual void SendEvent(string eventName, Dictionary<string, object> data)
        {

        }
        public virtual void SendADS(string eventName, Dictionary<string, object> data)
        {

        }
    }
}
