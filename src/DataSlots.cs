/*
 * Manages the row of slots that hold units, how many of them may run at once (Spawns), and the
 * gold banked while offline. Earnings per second are summed from each slot's unit, and CheckSlots
 * keeps the number of busy slots at or below Spawns whenever Spawns changes or the collection
 * initialises. Offline gold accumulates through GetOfflineEarningValue and is paid out by
 * GetOfflineEarning, with a multiplier that depends on how it is claimed. Spawns and OfflineEarned
 * are saved alongside the slots.
 */
using System.Collections.Generic;
using CyreLor;
using UnityEngine;

namespace CyreLor {
	public class DataSlots : DataCollection {
		public DataSlots() { }

		public long Spawns { get; set; }

		public double OfflineEarned { get; set; }

		/// <summary>
		/// Only busy slots that hold a unit count; each adds its unit's earning times its speed.
		/// </summary>
		public double EarningInSecond {
			get {
				double value = 0;
				foreach (Data slot in this.Items) {
					var dataSlot = (DataSlot)slot;

					if (dataSlot.DataUnit == null) {
						continue;
					}

					if (dataSlot.State != UnitState.Busy) {
						continue;
					}

					value += dataSlot.DataUnit.CurrentEarning * dataSlot.DataUnit.CurrentSpeed;
				}

				return value;
			}
		}

		/// <summary>
		/// Works like EarningInSecond but counts every slot that has a unit, whether busy or not.
		/// </summary>
		public double EarningFullInSecond {
			get {
				double value = 0;
				foreach (Data slot in this.Items) {
					var dataSlot = (DataSlot)slot;
					if (dataSlot.DataUnit == null) {
						continue;
					}

					value += dataSlot.DataUnit.CurrentEarning * dataSlot.DataUnit.CurrentSpeed;
				}

				return value;
			}
		}

		/// <summary>
		/// True while fewer busy slots with units exist than Spawns allows; for example, Spawns 3
		/// with 2 busy slots gives true.
		/// </summary>
		public bool HasFreeWay {
			get {
				var activeSlots = 0;
				foreach (Data slot in this.Items) {
					var dataSlot = (DataSlot)slot;
					if (dataSlot.DataUnit == null) {
						continue;
					}

					if (dataSlot.State == UnitState.Busy) {
						activeSlots++;
					}
				}

				return Spawns > activeSlots;
			}
		}

		/// <summary>
		/// Ads pay through a callback, so gold (x2) arrives later in OnPay. Usual pays x1. Gems pay
		/// x3.
		/// </summary>
		public bool GetOfflineEarning(IPayer payer, OfflineEarningGettingType gettingType) {
			switch (gettingType) {
				case OfflineEarningGettingType.Ads:
					if (Reference.OffLineEarningAdsPrice.Pay(payer, OnPay)) {
						return true;
					}

					break;
				case OfflineEarningGettingType.Usual:
					OfflineEarning(1);
					return true;
				case OfflineEarningGettingType.Gems:
					if (Reference.OffLineEarningGemsPrice.Pay(payer)) {
						OfflineEarning(3);
						return true;
					}

					break;
			}

			return false;
		}

		private void OnPay(bool result) {
			if (result) {
				OfflineEarning(2);
			}
		}

		protected override ReferenceType ReferenceType => CyreLor.ReferenceType.Slots;

		public new ReferenceSlots Reference => (ReferenceSlots)base.Reference;

		/// <summary>
		/// Returns the first slot with no unit id, or null when every slot is taken.
		/// </summary>
		public DataSlot GetFree() {
			foreach (var dataSlot in Items) {
				var slot = (DataSlot)dataSlot;
				if (!slot.UnitId.IsNullOrEmpty()) {
					continue;
				}

				return slot;
			}

			return null;
		}

		protected override Data Create(Dictionary<string, object> dictionary) =>
			new DataSlot(dictionary);

		protected override Data Create(IReference reference) => new DataSlot(
			Items.Count.ToString(), reference);

		protected override void Extract(Dictionary<string, object> fullData) {
			base.Extract(fullData);
			Spawns = fullData.Extract<long>("spawns");
			OfflineEarned = fullData.Extract<double>("offlineEarned");
		}

		/// <summary>
		/// The sum is capped at MaxSpawns through a float Min; for example, Spawns 5 with delta 3
		/// and MaxSpawns 6 gives 6.
		/// </summary>
		public void IncrementSpawns(long delta) {
			Spawns += delta;
			Spawns = (long)Mathf.Min(Spawns, Reference.MaxSpawns);

			this.CheckSlots();

			Send();
		}

		/// <summary>
		/// Walks the slots in order; once the busy count passes Spawns, each later busy slot drops
		/// to Normal, so only the first Spawns busy slots stay busy. For example, Spawns 2 with
		/// three busy slots resets the third.
		/// </summary>
		private void CheckSlots() {
			var activeSlots = 0;
			foreach (var dataSlot in Items) {
				var slot = (DataSlot)dataSlot;
				if (slot.State == UnitState.Busy) {
					activeSlots++;
					if (activeSlots > Spawns) {
						activeSlots--;
						slot.SetState(UnitState.Normal);
					}
				}
			}
		}

		public void IncrementSlots(long delta) {
			// Adding stops at MaxSlots: with MaxSlots 6, 5 slots and delta 3, only one slot is
			// added. A negative delta removes slots from the end, and removing more than exist
			// throws from RemoveAt.
			if (delta > 0) {
				for (var i = 0; i < delta; i++) {
					if (Reference.MaxSlots > Items.Count) {
						Add("slots.usual");
					}
				}
			} else {
				for (var i = 0; i < System.Math.Abs(delta); i++) {
					Items.RemoveAt(Items.Count - 1);
				}
			}

			Send();
		}

		protected override void Init() {
			base.Init();
			// Tops the collection up to four slots; for example, one saved slot gets three more.
			if (Items.Count == 0 || Items.Count < 4) {
				var count = 4 - Items.Count;
				for (var i = 0; i < count; i++) {
					Add("slots.usual");
				}
			}

			// A Spawns value of zero becomes 2.
			if (Spawns == 0) {
				Spawns = 2;
			}

			CheckSlots();
		}

		/// <summary>
		/// Adds each busy slot's full earning to the stored total rather than replacing it, then
		/// sends and returns the total.
		/// </summary>
		public double GetOfflineEarningValue() {
			foreach (var dataSlot in Items) {
				var slot = (DataSlot)dataSlot;
				if (slot.State == UnitState.Busy) {
					OfflineEarned += slot.GetFullEarning();
				}
			}

			Send();
			return OfflineEarned;
		}

		/// <summary>
		/// When nothing is banked it returns early and gold is untouched; otherwise gold grows by
		/// OfflineEarned times koeff, so 500 claimed with gems gives 1500, and the bank is then
		/// cleared.
		/// </summary>
		private double OfflineEarning(long koeff) {
			if (OfflineEarned == 0) {
				return 0;
			}

			var resource = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.gold");
			resource.Increment(OfflineEarned * koeff);
			OfflineEarned = 0;

			Send();
			return OfflineEarned;
		}

		public override Dictionary<string, object> Serialize() {
			var save = base.Serialize();
			save["spawns"] = Spawns;
			save["offlineEarned"] = OfflineEarned;
			return save;
		}
	}
}
