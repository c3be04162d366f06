/*
 * Collection of time bonus data under ReferenceType.TimeBonuses; a new item's id is the current
 * item count.
 */
namespace CyreLor {
	public class DataTimeBonuses : DataCollection {
		public DataTimeBonuses() { }

		protected override ReferenceType ReferenceType => CyreLor.ReferenceType.TimeBonuses;

		protected override Data Create(System.Collections.Generic.Dictionary<string, object> dictionary) => new DataTimeBonus(dictionary);

		protected override Data Create(IReference reference) => new DataTimeBonus(Items.Count.ToString(), reference);
	}
}
