/*
 * Tracks a roulette's ad spins and its purchases. CountADS is an allowance that is refilled from
 * the reference's requirement and capped at MaxADS; an ad purchase needs at least one and spends
 * one when the ad payment succeeds. Purchases are counted per price id in Boughts, and both values
 * are saved.
 */
using System;
using System.Collections.Generic;

namespace CyreLor {
	public class DataRoulette : Data {
		public DataRoulette(string id, IReference reference) : base(id, reference) {
			Boughts = new Dictionary<string, long>();
		}

		public DataRoulette(Dictionary<string, object> data) : base(data) { }

		/// <summary>
		/// The refill runs only below MaxADS: a requirement count of 1 or more is added and the
		/// requirement is updated, then the total is rounded and capped. For example, CountADS 2,
		/// MaxADS 3 and a count of 2 give 4, which is capped to 3.
		/// </summary>
		public double GetCount(IPayer payer) {
			if (CountADS < Reference.MaxADS) {
				var count = Reference.Requirement.Count(payer);
				if (count >= 1) {
					CountADS += count;
					Reference.Requirement.Update(payer);
				}

				CountADS = CountADS.Round(0);
				if (CountADS > Reference.MaxADS) {
					CountADS = Reference.MaxADS;
				}
			}

			return CountADS;
		}

		public double CountADS { get; set; }

		public Dictionary<string, long> Boughts { get; set; }

		public bool Buy(IPayer payer, bool ads, Action<bool> callback) {
			if (BuySelf(payer, ads, callback)) {
				return true;
			}

			return false;
		}

		private bool BuySelf(IPayer payer, bool ads, Action<bool> callback) {
			this.callback = callback;
			if (ads) {
				// GetCount may refill the allowance before this check is made.
				if (GetCount(payer) < 1) {
					return false;
				}

				if (Reference.AdsPrice.Pay(payer, OnPay)) {
					return true;
				}
			} else {
				if (Reference.Price.Pay(payer)) {
					AddBoughts(Reference.Price.Id);
					return true;
				}
			}

			return false;
		}

		private Action<bool> callback;

		private void OnPay(bool result) {
			// The callback runs before the allowance is decremented and the purchase is recorded.
			callback?.Invoke(result);
			if (result) {
				CountADS -= 1;
				AddBoughts(Reference.AdsPrice.Id);
			}
		}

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

		public IPrice GetReward() {
			return Reference.Rewards.GetOne();
		}

		public new ReferenceRoulette Reference => (ReferenceRoulette)base.Reference;

		public override void Deserealize(Dictionary<string, object> data) {
			base.Deserealize(data);
			var boughts = data.Extract<Dictionary<string, object>>("boughts");
			Boughts = new Dictionary<string, long>();
			foreach (var bought in boughts) {
				// Each stored count must be a boxed long for this unboxing cast to succeed.
				Boughts[bought.Key] = (long)bought.Value;
			}

			CountADS = data.Extract<double>("count");
		}

		public override Dictionary<string, object> Serialize() {
			var data = base.Serialize();
			data["boughts"] = Boughts;
			data["count"] = CountADS;
			return data;
		}
	}
}
