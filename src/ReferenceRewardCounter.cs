/*
 * Reference entry that pairs a universal rewards set with a data counter id. Only the counter id
 * takes part in the dictionary round trip, under the key "rewardId". The rewards field is exposed
 * read-only and is not written to or read from the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	[System.Serializable]
	public class ReferenceRewardCounter : Reference
	{
		[SerializeField]
		private ReferenceRewardsUniversal rewards;
		[SerializeField]
		private string dataCounterId = string.Empty;

		public ReferenceRewardCounter(Dictionary<string, object> dictionary) : base(dictionary)
		{ }

		public ReferenceRewardsUniversal Rewards { get { return rewards; } }
		public string DataCounterId { get { return dataCounterId; } private set { dataCounterId = value; } }

		public override Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> dictionary = base.Serialize();
			dictionary["rewardId"] = dataCounterId;
			
			return dictionary;
		}

		public override void Deserealize(Dictionary<string, object> dictionary)
		{
			base.Deserealize(dictionary);
			// The key read here is the same one Serialize writes, so the two methods must change
			// together.
			dataCounterId = dictionary.Extract<string>("rewardId");
		}
	}
}
