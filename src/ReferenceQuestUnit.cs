
using UnityEngine;
using System;
using System.Collections.Generic;


namespace CyreLor 
{
	/// <summary>
	/// Эталон квеста с юнитом
	/// </summary>
	[Serializable]
	public class ReferenceQuestUnit : ReferenceQuest
	{
		// ID юнита
		[SerializeField]
		private string unitId = string.Empty;
		// Cache
		DataUnit dataUnit;

		/// <summary>
		/// Конструктор по Dictionary
		/// </summary>
		public ReferenceQuestUnit(Dictionary<string, object> dictionary): base(dictionary) {}
		/// <summary>
		/// Cached after the first lookup by unitId.
		/// </summary>
		DataUnit DataUnit {
			get {
				if(dataUnit == null){
					dataUnit = ExtensionsBase.GetData<DataUnit>(ReferenceType.Units, unitId);
				}
				return dataUnit;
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
				// {0} is the goal count and {1} the unit level.
				return string.Format (base.Name.Translate(), this.CurrentGrade.Amount, this.DataUnit.Reference.Level);
			}
		}
		/// <summary>
		/// ID юнита
		/// </summary>
		public string UnitId {
			get {
				return unitId;
			}
			set {
				unitId = value;
			}
		}
		/// <summary>
		/// тип квеста
		/// </summary>
		public override string QuestType 
		{
			get {
				return "quest.unit";
			}
		}
		/// <summary>
		/// Вызывается при создании
		/// </summary>
		public override void Init (IPayer payer)
		{
			// The getter call here fills the dataUnit field, which Check reads directly.
			DataUnit.OnChangedItem += Check;
			Check ();
			base.Init (payer);
		}
		/// <summary>
		/// Проверить результаты и если достигли - завершить
		/// </summary>
		public override void Check() {
			// Progress is the number of this unit currently owned.
			this.Data.SetAmount (dataUnit.OwnNumber);
			base.Check ();
		}
		/// <summary>
		/// Перевести в Dictionary
		/// </summary>
		public override Dictionary<string, object> Serialize ()
		{
			Dictionary<string, object> dictionary = base.Serialize ();
			dictionary ["unitId"] = unitId;
			return dictionary;
		}
		/// <summary>
		/// Загрузить из dictionary
		/// </summary>
		public override void Deserealize (Dictionary<string , object> dictionary)
		{
			base.Deserealize (dictionary);
			unitId = dictionary.Extract<string> ("unitId");

		}
	}
}
