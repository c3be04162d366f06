/*
 * Records a time warp that pays the reference's reward and counts each use. Buy charges the price
 * first and logs an error when payment fails, while Reward skips the charge.
 */
using System.Collections.Generic;

namespace CyreLor {
	public class DataTimeWarp : Data {
		public DataTimeWarp(string id, IReference reference) : base(id, reference) { }

		public DataTimeWarp(Dictionary<string, object> data) : base(data) {
			Count = data.Extract<long>("count");
		}

		public long Count { get; set; }

		public new ReferenceTimeWarp Reference => (ReferenceTimeWarp)base.Reference;

		public bool Buy(IPayer payer) {
			if (!Reference.Price.Pay(payer)) {
				UnityEngine.Debug.LogErrorFormat("Can't buy '{0}'", ReferenceId);
				return false;
			}

			return Reward(null, payer);
		}

		/// <summary>
		/// The price argument is not used; Buy passes null.
		/// </summary>
		public override bool Reward(IPrice price, IPayer payer) {
			Reference.Reward.Pay(payer);
			Count++;
			return true;
		}

		public override Dictionary<string, object> Serialize() {
			var data = base.Serialize();
			data["count"] = Count;
			return data;
		}
	}
}
