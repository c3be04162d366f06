/*
 * Amplitude analytics service registered as StaticType.Amplitude. Events pass through
 * AnalitycsBase unchanged, and each purchase is also sent as a "transaction" event with id,
 * currency, price and transaction id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public class AmplitudeAPI : AnalitycsBase
	{
		[SerializeField]
		private string id = "YOUR_AMPLITUDE_API_KEY";

		public override StaticType StaticType
		{
			get
			{
				return StaticType.Amplitude;
			}
		}

		private void Start()
		{
		}

		public override void SendEvent(string eventName, Dictionary<string, object> data)
		{
			base.SendEvent(eventName, data);
		}

		public override void SendPurchase(IInAppItem item)
		{
			base.SendPurchase(item);
			var data = new Dictionary<string, object>();
			data["inapp_id"] = item.ID;
			data["currency"] = item.ISO;
			// The price is cast to float for the event payload.
			data["price"] = (float) item.LocalizedPrice;
			data["transaction_id"] = item.TransactionID;
			// This goes through this class's SendEvent override, which forwards to the base.
			SendEvent("transaction", data);
		}
	}
}
