/*
 * Holds the list of rank references, creates ranks from dictionaries, and on Save replaces the
 * stored list with the given references converted to ranks.
 */
using System.Collections.Generic;
using UnityEngine;


namespace CyreLor {
    [System.Serializable]
    public class ReferenceRanks : ReferenceCollection {
        [SerializeField] private List<ReferenceRank> items = null;
        public ReferenceRanks() : base() { }
        public override List<IReference> Items { get { return items.Convert<ReferenceRank>(); } }

        public override IReference CreateItem(Dictionary<string, object> dictionary) {
            return new ReferenceRank(dictionary);
        }
        
        public override void Save(List<IReference> list) {
            items = list.Convert<ReferenceRank>();
        }
    }   
}
