/*
 * Collection of time warp data under ReferenceType.TimeWarps; a new item's id is the current item
 * count.
 */
namespace CyreLor {
	public class DataTimeWarps : DataCollection {
		public DataTimeWarps() { }

		protected override ReferenceType ReferenceType => CyreLor.ReferenceType.TimeWarps;

		protected override Data Create(System.Collections.Generic.Dictionary<string, object> dictionary) => new DataTimeWarp(dictionary);

		protected override Data Create(IReference reference) => new DataTimeWarp(Items.Count.ToString(), reference);
	}
}
