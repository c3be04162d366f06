/*
 * Collection of permanent bonus data under the PermatentBonuses reference type; a new item's id is
 * the current item count as a string.
 */
namespace CyreLor {
	public class DataPermanentBonuses : DataCollection {
		public DataPermanentBonuses() { }

		protected override ReferenceType ReferenceType => CyreLor.ReferenceType.PermatentBonuses;

		protected override Data Create(System.Collections.Generic.Dictionary<string, object> dictionary) => new DataPermanentBonus(dictionary);

		protected override Data Create(IReference reference) => new DataPermanentBonus(Items.Count.ToString(), reference);
	}
}
