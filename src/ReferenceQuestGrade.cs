using UnityEngine;
using System;
using System.Collections.Generic;

namespace CyreLor
{
	/// <summary>
	/// Уровень квеста
	/// </summary>
	[Serializable]
	public class ReferenceQuestGrade : Reference
	{
		[SerializeField]
		private ReferenceRewardResource reward = null;
		[SerializeField]
		private long level = 1;
		[SerializeField]
		private double amount = 1;
		[SerializeField]
		private string iconUnactive = string.Empty;

		/// <summary>
		/// Конструктор по Dictionary
		/// </summary>
		public ReferenceQuestGrade(Dictionary<string, object> dictionary): base(dictionary) {}
		/// <summary>
		/// Уровень уровня квеста
		/// </summary>
		public long Level {
			get {
				return level;
			}
		}
		/// <summary>
		/// Сумма для выполнения
		/// </summary>
		public double Amount {
			get {
				return amount;
			}
		}
		/// <summary>
		/// Награда
		/// </summary>
		public IPrice Reward {
			get {
				return reward;
			}
		}	
		/// <summary>
		/// Иконка квеста
		/// </summary>
		public string IconUnactive {
			get {
				return iconUnactive;
			}
		}
		/// <summary>
		/// Перевести в Dictionary
		/// </summary>
		public override Dictionary<string, object> Serialize ()
		{
			Dictionary<string, object> dictionary = base.Serialize ();
			// iconUnactive is not written, so it does not survive this round trip.
			dictionary ["level"] = Level;
			dictionary ["amount"] = Amount;
			// reward must be set before serializing, or this throws.
			dictionary ["reward"] = reward.Serialize ();
			return dictionary;
		}
		/// <summary>
		/// Загрузить из dictionary
		/// </summary>
		public override void Deserealize (Dictionary<string , object> dictionary)
		{
			base.Deserealize (dictionary);
			level = dictionary.Extract<long> ("level");
			amount = dictionary.Extract<double> ("amount");
			// Reuses an existing reward object so references to it stay valid across reloads.
			if (reward == null) {
				reward = new ReferenceRewardResource (dictionary.Extract<Dictionary<string, object>> ("reward"));
			} else {
				reward.Deserealize (dictionary.Extract<Dictionary<string, object>> ("reward"));
			}
			// The reward id is derived from the grade id, so the grade id must be set before this
			// line runs.
			reward.Id = Id + ".reward";
		}

	}
}
