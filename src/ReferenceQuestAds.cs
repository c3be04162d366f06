
using UnityEngine;
using System;
using System.Collections.Generic;


namespace CyreLor 
{
	/// <summary>
	/// Эталон квеста просмотра рекламы
	/// </summary>
	[Serializable]
	public class ReferenceQuestAds : ReferenceQuest
	{
		// Resource
		[SerializeField]
		private string resourceId = "resources.ads";

		// Cache
		DataResource dataResource;

		/// <summary>
		/// Конструктор по Dictionary
		/// </summary>
		public ReferenceQuestAds(Dictionary<string, object> dictionary): base(dictionary) {}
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
				return "quest.ads";
			}
		}
		/// <summary>
		/// Вызывается при создании
		/// </summary>
		public override void Init (IPayer payer)
		{
			dataResource = ExtensionsBase.GetData<DataResource> (ReferenceType.Resources, resourceId);
			// Check must run before base.Init, since a reset in Init would otherwise be undone by
			// the first delta.
			dataResource.OnChangedItem += Check;
			Check ();
			base.Init (payer);
		}
		/// <summary>
		/// Проверить результаты и если достигли - завершить
		/// </summary>
		public override void Check() {
			// Progress grows by how much the resource changed since the last check; LastAmount
			// keeps a resource reset from subtracting twice. Example: value 7, last 5 adds 2.
			this.Data.IncrementAmount (dataResource.Value - Data.LastAmount);
			this.Data.SetLastAmount (dataResource.Value);
			base.Check ();
		}
	}
}
