/*
 * Handles a random bonus offer that can be bought with a price or by watching an ad, and counts
 * each successful purchase per price id in Boughts. Buy branches on the reference's bonus type:
 * Earning hands the purchase to the earning-boost time bonus, and GoldBox pays here and activates
 * the reference. Ad payments finish in OnPay, which activates, records the purchase and then runs
 * the stored callback.
 */
using System;
using System.Collections.Generic;

namespace CyreLor {
	public class DataRandomBonus : Data {
		public DataRandomBonus(string id, IReference reference) : base(id, reference) {
			Boughts = new Dictionary<string, long>();
		}

		public DataRandomBonus(Dictionary<string, object> data) : base(data) {
			// Each value is unboxed as long, so stored counts must be boxed longs or the cast
			// throws.
			var boughts = data.Extract<Dictionary<string, object>>("boughts");
			Boughts = new Dictionary<string, long>();
			foreach (var bought in boughts) {
				Boughts[bought.Key] = (long)bought.Value;
			}
		}

		public Dictionary<string, long> Boughts { get; set; }

		public bool Buy(IPayer payer, bool ads, Action<bool> callback = null) {
			switch (Reference.BonusType) {
				case RandomBonusType.Earning:
					var timeBonusesData = payer.GetDatas<DataTimeBonuses>(ReferenceType.TimeBonuses);
					var data = timeBonusesData.GetItem<DataTimeBonus>("timeBonuses.earningboost");
					var earningResult = data.Buy(payer, ads, callback);
					// The purchase is recorded as soon as the time bonus's Buy returns true,
					// without waiting for its callback.
					if (earningResult) {
						if (ads) {
							AddBoughts(Reference.AdsPrice.Id);
						} else {
							AddBoughts(Reference.Price.Id);
						}
					}

					return earningResult;
				case RandomBonusType.GoldBox:
					if (BuySelf(payer, ads, callback)) {
						return true;
					}

					break;
			}

			// Bonus types other than Earning and GoldBox return false here.
			return false;
		}

		private bool BuySelf(IPayer payer, bool ads, Action<bool> callback = null) {
			// The callback is stored in a field because the ad path completes later in OnPay; a
			// new purchase replaces it.
			this.callback = callback;
			if (ads) {
				if (Reference.AdsPrice.Pay(payer, OnPay)) {
					return true;
				}
			} else {
				if (Reference.Price.Pay(payer)) {
					Activate();
					AddBoughts(Reference.Price.Id);
					return true;
				}
			}

			return false;
		}

		private Action<bool> callback;

		private void OnPay(bool result) {
			if (result) {
				Activate();
				AddBoughts(Reference.AdsPrice.Id);
			}

			callback?.Invoke(result);
		}

		public override bool Reward(IPrice price, IPayer payer) {
			Activate();
			return true;
		}

		/// <summary>
		/// Starts the count at 1 for an unseen price id and increments it after that, then sends.
		/// </summary>
		private void AddBoughts(string priceId) {
			if (Boughts == null) {
				Boughts = new Dictionary<string, long>();
			}

			if (Boughts.ContainsKey(priceId)) {
				Boughts[priceId]++;
			} else {
				Boughts.Add(priceId, 1);
			}

			Send();
		}

		private void Activate() {
			Reference.Activate();
		}

		public new ReferenceRandomBonus Reference => (ReferenceRandomBonus)base.Reference;

		public override Dictionary<string, object> Serialize() {
			var data = base.Serialize();
			data["boughts"] = Boughts;
			return data;
		}
	}
}
