/*
 * While a stored boolean flag is still false and the time requirement passes for the payer, it
 * queues a request for the rate-us page and then updates that requirement for the payer. The flag
 * is only read here, never set.
 */
namespace CyreLor.UI
{
    using UnityEngine;


    public class RateUsHelperBase
    {
        [SerializeField] private RequirementTimeResource refRateUsTime;
        [SerializeField] string rateUsKey = "bools.rateUs";

        DataBool dataRateUs;

        public virtual void Init(IPayer payer)
        {
            dataRateUs = ExtensionsBase.GetData<DataBool>(ReferenceType.Bools, rateUsKey);

            if (dataRateUs.Value == false && refRateUsTime.Check(payer))
            {
                ExtensionsBase.Instance<IEventsQueue>(StaticType.EventsQueue).AddToQueue(StaticType.UI, Message.RequestPage, false, Page.RateUs);
                refRateUsTime.Update(payer);
            }
        }

    } // End Class
}
