/*
 * Represents one unit type and its counters, while the slots hold which unit sits where. Amount
 * counts the slots carrying this unit's id, which lets the unit act as a currency through CheckPay
 * and Pay; Buy and LevelUp place a unit into a given slot after payment. Earnings combine the
 * reference's base settings with bonus summaries, and merges are reported through OnMerge.
 * BuyNumber and OwnNumber are saved.
 */
using System;
using System.Collections.Generic;
using CyreLor;
using UnityEngine;

namespace CyreLor {
	public class DataUnit : Data {
		[NonSerialized]
		private DataSlots dataSlots;
		
		public DataUnit(string id, IReference reference) : base(id, reference) { }

		public DataUnit(Dictionary<string, object> data) : base(data) { }

		public Action OnMerge { get; set; }

		public long BuyNumber { get; private set; }

		public long OwnNumber { get; private set; }

		public int Amount {
			get {
				// Cached on first read; Pay reads this field, so it relies on Amount having run
				// first, as CheckPay does.
				if (dataSlots == null) {
					dataSlots = ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots);
				}

				var amount = 0;
				foreach (DataSlot dataSlot in dataSlots.Items) {
					if (dataSlot.UnitId.IsNullOrEmpty() || dataSlot.UnitId != ReferenceId) {
						continue;
					}

					amount++;
				}

				return amount;
			}
		}

		private DataUnit nextUnit;

		/// <summary>
		/// Looks up the unit one level higher and caches it; while none exists, the warning is
		/// logged again on every read.
		/// </summary>
		public DataUnit NextUnit {
			get {
				if (nextUnit == null
					&& !ExtensionsBase.GetDatas<DataUnits>(ReferenceType.Units)
					   .ItemsByLevel.TryGetValue(Reference.Level + 1, out nextUnit)) {
					Debug.LogWarning($"Next level not found: {Id}: {Reference.Level + 1}");
				}

				return nextUnit;
			}
		}

		/// <summary>
		/// OnMerge fires only for merges, and only after the new count has been sent.
		/// </summary>
		public void IncrementOwnNumber(bool merged) {
			OwnNumber++;
			Send();
			if (merged) {
				OnMerge?.Invoke();
			}
		}

		private DataBonusSummary dataTimeBonusEarning;

		/// <summary>
		/// Base earning times the earning summary's bonus; the summary is fetched once and kept.
		/// </summary>
		public float CurrentEarning {
			get {
				if (this.dataTimeBonusEarning == null) {
					this.dataTimeBonusEarning = ExtensionsBase.Instance<ISummaryInfo>(StaticType.SummaryInfo).GetSummary(SettingName.Earning);
				}
				
				return Reference.Settings[SettingName.Earning].current * dataTimeBonusEarning.Bonus;
			}
		}

		private DataBonusSummary dataTimeBonusSpeed;

		public float CurrentSpeed {
			get {
				if (this.dataTimeBonusSpeed == null) {
					this.dataTimeBonusSpeed = ExtensionsBase.Instance<ISummaryInfo>(StaticType.SummaryInfo).GetSummary(SettingName.Speed);
				}
				return Reference.Settings[SettingName.Speed].current * dataTimeBonusSpeed.Bonus;
			}
		}

		/// <summary>
		/// The ad and gem paths use different level-up prices; on success the slot is given the
		/// reference's level-up unit id.
		/// </summary>
		public bool LevelUp(IPayer payer, DataSlot slot, bool ads) {
			if (ads) {
				if (!Reference.AdsPriceLevelUp.Pay(payer)) {
					return false;
				}
			} else {
				if (!Reference.InGemsPriceLevelUp.Pay(payer)) {
					return false;
				}
			}

			slot.SetUnit(Reference.LevelUpUnit.Id, UnitAction.Bought);
			return true;
		}

		public override bool CheckPay(IPrice price, IPayer payer) {
			return Amount >= price.GetAmount(payer);
		}

		/// <summary>
		/// Clears slots that hold this unit until the price is covered; for example, a price of 2
		/// with three such slots clears the first two and returns true. The check follows each
		/// removal, so a price of 0 still clears one slot, and false means fewer units than the
		/// price were found and all of them were removed.
		/// </summary>
		public override bool Pay(IPrice price, IPayer payer) {
			var amount = price.GetAmount(payer);
			foreach (var dataSlot in dataSlots.Items) {
				var slot = (DataSlot)dataSlot;
				if (slot.UnitId.IsNullOrEmpty() || slot.UnitId != ReferenceId) {
					continue;
				}

				amount--;
				slot.SetUnit(null, UnitAction.Removed);
				if (amount <= 0) {
					return true;
				}
			}

			return false;
		}

		private void OnLevelUpped() {
		}

		/// <summary>
		/// The price is checked and then paid; BuyNumber, which PriceDependenceValue returns, rises
		/// after the slot receives the unit.
		/// </summary>
		public bool Buy(IPayer payer, DataSlot slot, bool fastBuy) {
			if (!Reference.GetPrice(payer).Check(payer)) {
				return false;
			}

			Reference.GetPrice(payer).Pay(payer);


			slot.SetUnit(ReferenceId, fastBuy ? UnitAction.FastBought : UnitAction.Bought);
			IncrementBuyNumber();
			return true;
		}

		/// <summary>
		/// Earning rate times the time since lastEarnedTS, so a rate of 2 over 100 gives 200;
		/// Earning computes the same value and also adds it to gold.
		/// </summary>
		public double GetEarning(double lastEarnedTS) {
			var offlineTime = ExtensionMethods.CurrentTime() - lastEarnedTS;
			var offlineValue = CurrentEarning * offlineTime;
			return offlineValue;
		}

		public double Earning(double lastEarnedTS) {
			var offlineTime = ExtensionMethods.CurrentTime() - lastEarnedTS;
			var offlineValue = CurrentEarning * offlineTime;

			var resource = ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.gold");
			resource.Increment(offlineValue);
			return offlineValue;
		}

		public void IncrementBuyNumber() {
			BuyNumber++;
			Send();
		}

		public override long PriceDependenceValue => BuyNumber;

		public new ReferenceUnit Reference => (ReferenceUnit)base.Reference;

		public string Bonus => string.Empty;

		public override void Deserealize(Dictionary<string, object> data) {
			base.Deserealize(data);
			BuyNumber = data.Extract<long>("buyNumber");
			OwnNumber = data.Extract<long>("ownNumber");
		}

		public override Dictionary<string, object> Serialize() {
			var data = base.Serialize();
			data["buyNumber"] = BuyNumber;
			data["ownNumber"] = OwnNumber;
			return data;
		}
	}
}
