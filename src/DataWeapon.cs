/*
 * Stores whether a weapon is owned and whether it is in use. A weapon created from its reference
 * starts out bought, with Used taken from the reference's default state, while a saved weapon
 * reads both flags back.
 */
using System.Collections.Generic;

namespace CyreLor {
	public class DataWeapon : Data {
		public DataWeapon(string id, IReference reference) : base(id, reference) {
			Bought = true;
			// Reads Reference after the base constructor has run.
			Used = Reference.DefaultState;
		}

		public DataWeapon(Dictionary<string, object> data) : base(data) {
			Bought = data.Extract<bool>("bought");
			Used = data.Extract<bool>("used");
		}

		public bool Bought { get; set; }

		public bool Used { get; set; }

		public void SetUse(bool value) {
			Used = value;
			Send();
		}

		public bool Buy(IPayer payer) {
			if (BuySelf(payer)) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only a successful price payment marks the weapon bought and sends the change.
		/// </summary>
		private bool BuySelf(IPayer payer) {
			if (Reference.Price.Pay(payer)) {
				SetBought(true);
				return true;
			}

			return false;
		}

		private void OnPay(bool result) {
			SetBought(true);
		}

		private void SetBought(bool value) {
			Bought = value;
			Send();
		}

		public new ReferenceWeapon Reference => (ReferenceWeapon)base.Reference;

		public override Dictionary<string, object> Serialize() {
			var data = base.Serialize();
			data["bought"] = Bought;
			data["used"] = Used;
			return data;
		}
	}
}
