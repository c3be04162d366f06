/*
 * Collection of DataTop entries for the Tops reference type. Items are created from saved
 * dictionaries or from references, with the item count as the id.
 */
namespace CyreLor {
    using System.Collections.Generic;

    public class DataTops: DataCollection {
        public DataTops() { }
        protected override ReferenceType ReferenceType {
            get { return ReferenceType.Tops; }
        }

        protected override Data Create(Dictionary<string, object> dictionary) {
            return new DataTop(dictionary);
        }

        protected override Data Create(IReference reference) {
            return new DataTop(Items.Count.ToString(), reference);
        }
    }
}
