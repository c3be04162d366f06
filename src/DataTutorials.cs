/*
 * Collection of DataTutorial entries for the Tutorials reference type. Each item is created from a
 * saved dictionary or from a reference, with the current item count as its id.
 */
namespace CyreLor {

    using System.Collections.Generic;

    public class DataTutorials: DataCollection {
        public DataTutorials() { }

        protected override ReferenceType ReferenceType {
            get { return ReferenceType.Tutorials; }
        }

        protected override Data Create(Dictionary<string, object> dictionary) {
            return new DataTutorial(dictionary);
        }

        protected override Data Create(IReference reference) {
            return new DataTutorial(Items.Count.ToString(), reference);
        }
    }
}
