
using UnityEngine;
using System;
using System.Collections.Generic;


namespace CyreLor 
{
	/// <summary>
	/// Эталон квеста с Long
	/// </summary>
	[Serializable]
	public class ReferenceQuestLong : ReferenceQuest
	{
		// Id
		[SerializeField]
		private string longId = string.Empty;

		// Cache
		DataLong dataLong;

		/// <summary>
		/// Конструктор по Dictionary
		/// </summary>
		public ReferenceQuestLong(Dictionary<string, object> dictionary): base(dictionary) {}
		/// <summary>
		/// Looked up once by longId and cached; a changed longId after first use is ignored.
		/// </summary>
		DataLong DataLong {
			get {
				if(dataLong == null){
					dataLong = ExtensionsBase.GetData<DataLong>(ReferenceType.Longs, longId);
				}
				return dataLong;
			}
		}
		/// <summary>
		/// тип квеста
		/// </summary>
		public override string QuestType 
		{
			get {
				return "quest.long";
			}
		}
		/// <summary>
		/// Вызывается при создании
		/// </summary>
		public override void Init (IPayer payer)
		{
			// Progress mirrors the counter value directly rather than accumulating.
			DataLong.OnChangedItem += Check;
			Check ();
			base.Init (payer);
		}
		/// <summary>
		/// Проверить результаты и если достигли - завершить
		/// </summary>
		public override void Check() {
			// The amount is overwritten, not added, so the quest tracks the current counter value.
			this.Data.SetAmount (this.DataLong.Value);
			base.Check ();
		}
		/// <summary>
		/// Перевести в Dictionary
		/// </summary>
		public override Dictionary<string, object> Serialize ()
		{
			Dictionary<string, object> dictionary = base.Serialize ();
			dictionary ["longId"] = longId;
			return dictionary;
		}
		/// <summary>
		/// Загрузить из dictionary
		/// </summary>
		public override void Deserealize (Dictionary<string , object> dictionary)
		{
			base.Deserealize (dictionary);
			longId = dictionary.Extract<string> ("longId");

		}
	}
}
