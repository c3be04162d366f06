/*
 * Collection of roulette data under ReferenceType.Roulettes; a new item's id is the current item
 * count.
 */
namespace CyreLor {
	public class DataRoulettes : DataCollection {
		public DataRoulettes() { }

		protected override ReferenceType ReferenceType => CyreLor.ReferenceType.Roulettes;

		protected override Data Create(System.Collections.Generic.Dictionary<string, object> dictionary) => new DataRoulette(dictionary);

		protected override Data Create(IReference reference) => new DataRoulette(Items.Count.ToString(), reference);
	}
}
