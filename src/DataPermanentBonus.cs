/*
 * Tracks a purchasable permanent bonus by grade. Grade is the level key into the reference's
 * grades, GetBonus reads the matching setting of the current grade, and Buy pays the next grade's
 * price, advances Grade and sends the change. Grade is saved and restored under "grade".
 */
using System.Collections.Generic;

namespace CyreLor {
	public class DataPermanentBonus : Data {
		public DataPermanentBonus(string id, IReference reference) : base(id, reference) { }

		public DataPermanentBonus(Dictionary<string, object> data) : base(data) { }

		public long Grade { get; set; }

		public override float GetBonus(SettingName settingName) {
			return CurrentGrade.Settings[settingName].current;
		}

		public bool Buy(IPayer payer) {
			// At the top grade NextGrade is null, so there is nothing to buy and this returns false.
			if (NextGrade == null || !NextGrade.Price.Pay(payer)) {
				return false;
			}

			Grade++;
			Send();
			return true;
		}

		public override void Deserealize(Dictionary<string, object> data) {
			base.Deserealize(data);
			Grade = data.Extract<long>("grade");
		}

		public override Dictionary<string, object> Serialize() {
			var data = base.Serialize();
			data["grade"] = Grade;
			return data;
		}

		/// <summary>
		/// Looks up level Grade + 1; for example, at Grade 2 it returns level 3's grade, or null
		/// when the reference has no such level.
		/// </summary>
		public ReferenceBonusGrade NextGrade =>
			Reference.Grades.ItemsByLevel.ContainsKey(Grade + 1) ?
				Reference.Grades.ItemsByLevel[Grade + 1] :
				null;

		public ReferenceBonusGrade CurrentGrade {
			get {
				if (Reference.Grades.ItemsByLevel.ContainsKey(Grade)) {
					return Reference.Grades.ItemsByLevel[Grade];
				}

				// Logs an error and returns null when no grade matches the stored level.
				UnityEngine.Debug.LogError("Try to get empty Grade with key " + Grade + " from ReferenceBonusGrade " + Reference.Id);
				return null;
			}
		}

		public new ReferencePermanentBonus Reference => (ReferencePermanentBonus)base.Reference;
	}
}
