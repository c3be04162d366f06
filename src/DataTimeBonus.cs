/*
 * Runs a timed bonus that ends at EndTS, a timestamp compared against
 * ExtensionMethods.CurrentTime. GetBonus returns the reference setting only while time remains,
 * and each activation, whether from a price, an ad or a reward, extends EndTS up to the duration
 * cap.
 */
using System;
using System.Collections.Generic;

namespace CyreLor {
	public class DataTimeBonus : Data {
		public DataTimeBonus(string id, IReference reference) : base(id, reference) { }

		public DataTimeBonus(Dictionary<string, object> data) : base(data) {
			EndTS = data.Extract<double>("endTS");
		}

		public double EndTS { get; set; }

		private Clamper left;

		/// <summary>
		/// The Clamper is created once with the range 0 to the maximum duration; its current value
		/// is reset to the time left on every read and goes negative after expiry.
		/// </summary>
		public Clamper Left {
			get {
				if (left == null) {
					left = new Clamper(0, Reference.Settings[SettingName.Duration].Max);
				}

				left.current = (float)(EndTS - ExtensionMethods.CurrentTime());
				return left;
			}
		}

		public override float GetBonus(SettingName settingName) =>
			Left.current < 0 ? 0 : Reference.Settings[settingName].current;

		public bool Buy(IPayer payer, bool ads, Action<bool> callback = null) {
			this.callback = callback;
			// The non-ad path activates at once and never calls the callback; the ad path
			// activates in OnPay before the callback runs.
			if (ads) {
				if (Reference.AdsPrice.Pay(payer, OnPay)) {
					return true;
				}
			} else {
				if (Reference.Price.Pay(payer)) {
					Activate();
					return true;
				}
			}

			return false;
		}

		private Action<bool> callback;

		private void OnPay(bool result) {
			if (result) {
				Activate();
			}

			callback?.Invoke(result);
		}

		/// <summary>
		/// Extends from the later of EndTS and now, capped at now plus the maximum duration. For
		/// example, with now 100, EndTS 150, duration 60 and maximum 100, the result 210 is capped
		/// to 200.
		/// </summary>
		public bool Activate() {
			UnityEngine.Debug.LogFormat("{0} activate!", ReferenceId);

			var endTS = Math.Max(EndTS, ExtensionMethods.CurrentTime()) + Reference.Settings[SettingName.Duration].current;
			var nwesEndTS = Math.Min(endTS, ExtensionMethods.CurrentTime() + Reference.Settings[SettingName.Duration].Max);
			EndTS = nwesEndTS;

			Send();
			return true;
		}

		public override bool Reward(IPrice price, IPayer payer) {
			this.Activate();
			return base.Reward(price, payer);
		}

		public new ReferenceTimeBonus Reference => (ReferenceTimeBonus)base.Reference;

		public override Dictionary<string, object> Serialize() {
			var data = base.Serialize();
			data["endTS"] = EndTS;
			return data;
		}
	}
}
