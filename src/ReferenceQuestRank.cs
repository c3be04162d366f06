using System;
using System.Collections.Generic;

namespace CyreLor
{

	[Serializable]
	public class ReferenceQuestRank : ReferenceQuest
	{
		public ReferenceQuestRank (Dictionary<string, object> dictionary) : base (dictionary)
		{
		}

		/// <summary>
		/// Looked up from the rank system on every read, never cached.
		/// </summary>
		IRank CurrentRank {
			get {
				return ExtensionsBase.Instance<IRankSystem>(StaticType.RankSystem).GetRank(DataExperience.Value);
			}
		}

		DataResource DataExperience{
			get { return ExtensionsBase.GetData<DataResource>(ReferenceType.Resources, "resources.experience"); }
		}
		/// <summary>
		/// тип квеста
		/// </summary>
		public override string QuestType 
		{
			get {
				return "quest.rank";
			}
		}
		/// <summary>
		/// Вызывается при создании
		/// </summary>
		public override void Init (IPayer payer)
		{
			// Re-checks on every experience change, since rank is derived from experience.
			DataExperience.OnChangedItem += Check;
			Check ();
			base.Init (payer);
		}
		/// <summary>
		/// Проверить результаты и если достигли - завершить
		/// </summary>
		public override void Check() {
			// Without a current rank the amount stays as it was.
			if(CurrentRank != null){
				this.Data.SetAmount (CurrentRank.Level);
			}

			base.Check ();
		}
		/// <summary>
		/// Перевести в Dictionary
		/// </summary>
		public override Dictionary<string, object> Serialize ()
		{
			Dictionary<string, object> dictionary = base.Serialize ();
			return dictionary;
		}
		/// <summary>
		/// Загрузить из dictionary
		/// </summary>
		public override void Deserealize (Dictionary<string , object> dictionary)
		{
			base.Deserealize (dictionary);
		}
	}
}
