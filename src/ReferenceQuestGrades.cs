/*
 * Holds a quest's grades as a serialized list and exposes them in two forms: as generic
 * references, and as a lookup keyed by grade level. The lookup is built lazily from the list on
 * first access and then reused.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor 
{
	/// <summary>
	/// Уровни квестов
	/// </summary>
	[System.Serializable]
	public class ReferenceQuestGrades : ReferenceCollection
	{
		// Elements
		[SerializeField]
		private List<ReferenceQuestGrade> items;
		private Dictionary<long , ReferenceQuestGrade> itemsByLevel;

		/// <summary>
		/// Элементы
		/// </summary>
		public override List<IReference> Items {
			get {
				return items.Convert<ReferenceQuestGrade>();
			}
		}

		/// <summary>
		/// Элементы по уровню
		/// </summary>
		public Dictionary<long , ReferenceQuestGrade> ItemsByLevel {
			get {
				// Built only on first access, from the items present at that moment; if two grades
				// share a level, the later one in list order wins.
				if (itemsByLevel == null) {
					itemsByLevel = new Dictionary<long , ReferenceQuestGrade> ();
					foreach (ReferenceQuestGrade questGrade in items) {
						itemsByLevel [questGrade.Level] = questGrade;
					}
				}
				return itemsByLevel;
			}
		}
		public override void Save (List<IReference> list)
		{
			items = list.Convert<ReferenceQuestGrade> ();
		}
		public override IReference CreateItem (Dictionary<string, object> dictionary)
		{
			return new ReferenceQuestGrade (dictionary);
		}
	}
}
