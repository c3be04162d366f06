using UnityEngine;
using System;
using System.Collections.Generic;


namespace CyreLor 
{
	/// <summary>
	/// Эталон квеста объединения
	/// </summary>
	[Serializable]
	public class ReferenceQuestMerge : ReferenceQuest
	{
		// Cache
		DataUnits dataUnits;

		/// <summary>
		/// Конструктор по Dictionary
		/// </summary>
		public ReferenceQuestMerge(Dictionary<string, object> dictionary): base(dictionary) {}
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
				// The translated name is a format string; {0} is the current goal.
				return string.Format (base.Name.Translate(), this.CurrentGrade.Amount);
			}
		}
		/// <summary>
		/// тип квеста
		/// </summary>
		public override string QuestType 
		{
			get {
				return "quest.merge";
			}
		}
		/// <summary>
		/// Вызывается при создании
		/// </summary>
		public override void Init (IPayer payer)
		{
			dataUnits = ExtensionsBase.GetDatas<DataUnits>(ReferenceType.Units);
			// Subscribes on every Init, so calling Init twice counts each merge twice.
			dataUnits.OnMerge += Check;
			base.Init (payer);
		}
		/// <summary>
		/// Проверить результаты и если достигли - завершить
		/// </summary>
		public override void Check() {
			// Each merge event adds exactly one to progress.
			this.Data.IncrementAmount (1);
			base.Check ();
		}
	}
}
