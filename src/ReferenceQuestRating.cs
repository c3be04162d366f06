/*
 * Quest whose progress is the player's place in the leaderboard named by topId. Check turns the
 * zero-based place into a one-based rank, falls back to 9999 when the player is unranked, and
 * completes a started quest once the rank reaches the current grade. Init runs the base setup
 * first, then subscribes Check to leaderboard changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace CyreLor 
{
	/// <summary>
	/// Эталон квеста Рейтинг
	/// </summary>
	[Serializable]
	public class ReferenceQuestRating : ReferenceQuest
	{
		// TopId
		[SerializeField]
		private string topId = "tops.earnings";

		// Cache
		DataTop dataTop;

		/// <summary>
		/// Конструктор по Dictionary
		/// </summary>
		public ReferenceQuestRating(Dictionary<string, object> dictionary): base(dictionary) {}
		/// <summary>
		/// Looked up by topId and cached; if no data is found it stays null, and the lookup runs
		/// again on the next access.
		/// </summary>
		DataTop DataTop 
		{
			get {
				if (dataTop == null) {
					dataTop = ExtensionsBase.GetData<DataTop> (ReferenceType.Tops, topId);
				}
				return dataTop;
			}
		}
		public override void Init(IPayer payer) {
			base.Init (payer);

			if (DataTop != null) {
				DataTop.OnChangedItem += Check;
			}
		}
		
		/// <summary>
		/// Название
		/// </summary>
		public override string Name {
			set {
				base.Name = value;
			}
			get {
				if(this.CurrentGrade == null){
					return base.Name;
				}
				return string.Format (base.Name.Translate(), this.CurrentGrade.Amount);
			}
		}


		/// <summary>
		/// тип квеста
		/// </summary>
		public override string QuestType 
		{
			get {
				return "quest.rating";
			}
		}


		/// <summary>
		/// Проверить результаты и если достигли - завершить
		/// </summary>
		public override void Check() {
			if (DataTop.Entered) {
				Data.Amount = DataTop.Place + 1;
			} 
			// Example: place 0 gives amount 1. Not being entered, or a stored amount of 0 or less,
			// gives 9999.
			if (!DataTop.Entered || Data.Amount <= 0) {
				Data.SetAmount (9999);
			}
			// Uses its own lower-is-better test instead of base Check, so the lowerBetter flag
			// plays no part here. Example: grade amount 10 is met by rank 10 or better.
			if (Data.State == QuestState.Started && CurrentGrade != null && CurrentGrade.Amount >= Data.Amount) {
				Complete ();
			}
		}
		/// <summary>
		/// Перевести в Dictionary
		/// </summary>
		public override Dictionary<string, object> Serialize ()
		{
			Dictionary<string, object> dictionary = base.Serialize ();
			dictionary ["topId"] = topId;
			return dictionary;
		}
		/// <summary>
		/// Загрузить из dictionary
		/// </summary>
		public override void Deserealize (Dictionary<string , object> dictionary)
		{
			base.Deserealize (dictionary);
			topId = dictionary.Extract<string> ("topId");

		}
	}
}
