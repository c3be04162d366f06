/*
 * Collection of action data under ReferenceType.Actions; saved items are rebuilt from their
 * dictionaries, and a new item's id is the current item count, so with three items the next id is
 * "3".
 */
namespace CyreLor {
	public class DataActions : DataCollection {
		public DataActions() { }

		protected override ReferenceType ReferenceType => CyreLor.ReferenceType.Actions;

		protected override Data Create(System.Collections.Generic.Dictionary<string, object> dictionary) => new DataAction(dictionary);

		protected override Data Create(IReference reference) => new DataAction(Items.Count.ToString(), reference);
	}
}
