/*
 * Collection of DataMember entries for the Members reference type. Me scans the items in order and
 * returns the first one flagged IsMe, or null if none is, so callers must handle null.
 */
namespace CyreLor {

    using System.Collections.Generic;

    public class DataMembers: DataCollection {
        public DataMembers() { }

        public DataMember Me {
            get {
                DataMember me;
                foreach(Data data in Items) {
                    me = (DataMember)data;
                    if(me.IsMe) {
                        return me;
                    }
                }
                return null;
            }
        }
        protected override ReferenceType ReferenceType {
            get { return ReferenceType.Members; }
        }

        protected override Data Create(Dictionary<string, object> dictionary) {
            return new DataMember(dictionary);
        }

        /// <summary>
        /// New members take the current item count as their id, for example "0" for the first.
        /// </summary>
        protected override Data Create(IReference reference) {
            return new DataMember(Items.Count.ToString(), reference);
        }
    }
}
