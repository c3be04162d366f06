/*
 * Keeps a quest's progress (level, amount, last amount and state) and moves it through grades when
 * it is collected. Every setter except SetLastAmount calls Send after changing its field. Collect
 * pays the reward and then either starts the next grade or pins Amount to the final grade's target
 * and marks the quest collected. All four fields round-trip through their own keys.
 */
using System.Collections.Generic;

namespace CyreLor {
	public class DataQuest : Data {
		public DataQuest(string id, IReference reference) : base(id, reference) { }

		public DataQuest(Dictionary<string, object> data) : base(data) { }

		public long Level { get; set; }

		public double LastAmount { get; set; }

		public double Amount { get; set; }

		public QuestState State { get; set; }

		public ReferenceQuestGrade CurrentGrade => Reference.CurrentGrade;

		public ReferenceQuestGrade NextGrade => Reference.NextGrade;

		public new ReferenceQuest Reference => (ReferenceQuest)base.Reference;

		public void SetState(QuestState state) {
			State = state;
			Send();
		}

		/// <summary>
		/// With no argument, one is added.
		/// </summary>
		public void IncrementAmount(double delta = 1) {
			Amount += delta;
			Send();
		}

		public void SetLastAmount(double amount) {
			LastAmount = amount;
		}

		public void SetAmount(double amount) {
			Amount = amount;
			Send();
		}

		public virtual bool Collect(IPayer payer) {
			Reference.GetReward(payer);

			// If another grade exists, Level advances and Reference.Check runs after the state is
			// reset to Started; at the last grade, Amount is set to that grade's target before the
			// state becomes Collected.
			if (NextGrade != null) {
				Level++;
				SetState(QuestState.Started);
				Reference.Check();
			} else {
				Amount = Reference.CurrentGrade.Amount;
				SetState(QuestState.Collected);
			}

			return true;
		}

		public void Init(IPayer payer) {
			Reference?.Init(payer);
		}

		public override void Deserealize(Dictionary<string, object> data) {
			base.Deserealize(data);
			Amount = data.Extract<double>("amount");
			LastAmount = data.Extract<double>("lastAmount");
			Level = data.Extract<long>("level");
			// The enum is saved as a long and read back through an int cast.
			State = (QuestState)(int)data.Extract<long>("state");
		}

		public override Dictionary<string, object> Serialize() {
			var data = base.Serialize();
			data["amount"] = Amount;
			data["lastAmount"] = LastAmount;
			data["level"] = Level;
			data["state"] = (long)State;
			return data;
		}
	}
}
