/*
 * Holds the slot entries plus global limits, defaulting to 15 slots and 10 spawns, and the ad and
 * resource prices for offline earnings, which are exposed only as IPrice. Save replaces the stored
 * list with the given references converted to slots.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor {

	[System.Serializable]
	public class ReferenceSlots : ReferenceCollection {
		[SerializeField] private ReferencePriceAds offLineEarningAdsPrice = null;
		[SerializeField] private ReferencePriceResource offLineEarningGemsPrice = null;

		[SerializeField] private List<ReferenceSlot> items = null;


		[SerializeField] private long maxSlots = 15;
		[SerializeField] private long maxSpawns = 10;

		public ReferenceSlots() {}

		public IPrice OffLineEarningAdsPrice { get { return offLineEarningAdsPrice ; } }
		public IPrice OffLineEarningGemsPrice { get { return offLineEarningGemsPrice; } }
		public long MaxSlots { get { return maxSlots; } }
		public long MaxSpawns { get { return maxSpawns; } }
		public override List<IReference> Items { get { return items.Convert<ReferenceSlot>() ; } }

		public override void Save(List<IReference> list) {
			items = list.Convert<ReferenceSlot>();
		}

		public override IReference CreateItem(Dictionary<string, object> dictionary) {
			return new ReferenceSlot(dictionary);
		}
	}
}
