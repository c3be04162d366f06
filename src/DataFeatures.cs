/*
 * Collection of DataFeature entries for the Features reference type. Each item is created from a
 * saved dictionary or from a reference, with the current item count as its id.
 */
namespace CyreLor {

    using System.Collections.Generic;

    public class DataFeatures: DataCollection {
        public DataFeatures() { }

        protected override ReferenceType ReferenceType {
            get { return ReferenceType.Features; }
        }

        protected override Data Create(Dictionary<string, object> dictionary) {
            return new DataFeature(dictionary);
        }

        protected override Data Create(IReference reference) {
            return new DataFeature(Items.Count.ToString(), reference);
        }
    }
}
