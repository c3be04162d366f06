/*
 * Collection of random bonus data under ReferenceType.RandomBonuses; a new item's id is the
 * current item count.
 */
namespace CyreLor {
	public class DataRandomBonuses : DataCollection {
		public DataRandomBonuses() { }

		protected override ReferenceType ReferenceType => CyreLor.ReferenceType.RandomBonuses;

		protected override Data Create(System.Collections.Generic.Dictionary<string, object> dictionary) => new DataRandomBonus(dictionary);

		protected override Data Create(IReference reference) => new DataRandomBonus(Items.Count.ToString(), reference);
	}
}
