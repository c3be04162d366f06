/*
 * Collection of DataCube entries for the Cubes reference type. It builds items from saved
 * dictionaries or from a reference, using the current item count as the new id, so the fourth item
 * gets "3".
 */
namespace CyreLor {

    using System.Collections.Generic;

    public class DataCubes: DataCollection {
        public DataCubes() { }

        /// <summary>
        /// Returns the reference of the first cube whose Used flag is set. If none is set it falls
        /// back to the first item, so at least one item must exist.
        /// </summary>
        public ReferenceCube Current {
            get {
                foreach(Data data in Items) {
                    DataCube item = (DataCube)data;
                    if(item.Used) {
                        return item.Reference;
                    }
                }
                return ((DataCube)Items[0]).Reference;
            }
        }

        protected override ReferenceType ReferenceType {
            get { return ReferenceType.Cubes; }
        }

        protected override Data Create(Dictionary<string, object> dictionary) {
            return new DataCube(dictionary);
        }

        protected override Data Create(IReference reference) {
            return new DataCube(Items.Count.ToString(), reference);
        }
    }
}
