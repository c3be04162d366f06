/*
 * Holds per-player state for an action entry: a long reward summary that is read from and written
 * to the "reward" key, with Reference exposed as a ReferenceAction.
 */
using System.Collections.Generic;

namespace CyreLor {
	public class DataAction : Data {
		public DataAction(string id, IReference reference) : base(id, reference) { }

		public DataAction(Dictionary<string, object> data) : base(data) {
			RewardSummary = data.Extract<long>("reward");
		}

		public long RewardSummary { get; set; }

		public new ReferenceAction Reference => (ReferenceAction)base.Reference;

		public override Dictionary<string, object> Serialize() {
			var data = base.Serialize();
			data["reward"] = RewardSummary;
			return data;
		}
	}
}
