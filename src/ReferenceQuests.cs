/*
 * Stores quests in one serialized list per quest type and converts between those lists and one
 * generic list. Items concatenates the lists in a fixed order, Save sorts a list back by
 * QuestType, and CreateItem builds the matching subclass from the dictionary's "questType".
 * NewItem derives a new unit quest from the serialized last item.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor 
{
	[System.Serializable]
	public class ReferenceQuests : ReferenceCollection
	{
		// Elements
		[SerializeField]
		private List<ReferenceQuestUnit> itemsUnit = null;
		[SerializeField]
		private List<ReferenceQuestRating> itemsRating = null;
		[SerializeField]
		private List<ReferenceQuestAds> itemsAds = null;
		[SerializeField]
		private List<ReferenceQuestMerge> itemsMerge = null;
		[SerializeField]
		private List<ReferenceQuestLong> itemsLong = null;
		[SerializeField]
		private List<ReferenceQuestRank> itemsRank = null;


		/// <summary>
		/// Элементы
		/// </summary>
		public override List<IReference> Items {
			get {
				// The order is ads, merge, rating, unit, long, rank, which differs from the field
				// order; null lists are skipped.
				List<IReference> items = new List<IReference>();
				if (itemsAds != null) {
					items.AddRange (itemsAds.ToArray ());
				}
				if (itemsMerge != null) {
					items.AddRange (itemsMerge.ToArray ());
				}
				if (itemsRating != null) {
					items.AddRange (itemsRating.ToArray ());
				}
				if (itemsUnit != null) {
					items.AddRange (itemsUnit.ToArray ());
				}
				if (itemsLong != null) {
					items.AddRange (itemsLong.ToArray ());
				}
				if (itemsRank != null) {
					items.AddRange (itemsRank.ToArray ());		
				}
				return items;
			}
		}

		public override void Save(List<IReference> list ){
			// Each list must already exist, since the lists are cleared rather than recreated;
			// items whose QuestType matches no case are dropped.
			itemsUnit.Clear ();
			itemsAds.Clear ();
			itemsMerge.Clear ();
			itemsRating.Clear ();
			itemsLong.Clear ();
			itemsRank.Clear ();
			foreach (IReference item in list) {
				ReferenceQuest quest = (ReferenceQuest)item;
				switch(quest.QuestType){
				case "quest.unit":
					itemsUnit.Add ((ReferenceQuestUnit)quest);
					break;
				case "quest.ads":
					itemsAds.Add ((ReferenceQuestAds)quest);
					break;
				case "quest.merge":
					itemsMerge.Add ((ReferenceQuestMerge)quest);
					break;
				case "quest.rating":
					itemsRating.Add ((ReferenceQuestRating)quest);
					break;
				case "quest.long":
					itemsLong.Add ((ReferenceQuestLong)quest);
					break;
				case "quest.rank":
					itemsRank.Add ((ReferenceQuestRank)quest);
					break;
				}
			}
		}

		/// <summary>
		/// Создать значение подходящего типа из dictionary
		/// </summary>
		public override IReference CreateItem (Dictionary<string, object> dictionary )
		{
			Debug.Log ("Create quest: " + dictionary["id"]);
			// Any other questType value gives null.
			switch (dictionary.Extract<string> ("questType")) {
			case "quest.unit":
				return new ReferenceQuestUnit (dictionary);
			case "quest.ads":
				return new ReferenceQuestAds (dictionary);
			case "quest.merge":
				return new ReferenceQuestMerge (dictionary);
			case "quest.rating":
				return new ReferenceQuestRating (dictionary);
			case "quest.long":
				return new ReferenceQuestLong (dictionary);
			case "quest.rank":
				return new ReferenceQuestRank (dictionary);
			default:
				return null;
			}
		}

		/// <summary>
		/// Создать новый по Dictionary
		/// </summary>
		public override Dictionary<string, object> NewItem ()
		{
			// Every field not overwritten below is copied from the last entry in Items order,
			// which is a rank quest whenever any rank quests exist.
			Dictionary<string, object> dictionary = Items[Items.Count - 1].Serialize();
			// Необходимо для предотвращения повторения
			int number = (itemsUnit.Count + 1) * 3 + 1;
			// Example: with 2 unit quests, number is (2+1)*3+1 = 10, giving ids "quests.unit010"
			// and "units.ship010"; with 1 unit quest, number is 7, padded to "07", giving
			// "quests.unit007".
			string numberStr = number >= 10 ? number.ToString () : "0" + number;
			dictionary["id"] = "quests.unit0" + numberStr;
			dictionary["unitId"] = "units.ship0" + numberStr;
			dictionary ["name"] = dictionary ["id"] + ".name";

			return dictionary;
		}
	}
}
