/*
 * Holds the random bonus entries together with a Period clamper, whose default is built from 90
 * and 120, and creates new entries from dictionaries.
 */
using System.Collections.Generic;

using UnityEngine;

namespace CyreLor {

    [System.Serializable]
    public class ReferenceRandomBonuses : ReferenceCollection {
        [SerializeField] private List<ReferenceRandomBonus> items = null;
        [SerializeField] private Clamper period = new Clamper(90, 120);

        public ReferenceRandomBonuses() { }

        public override List<IReference> Items { get { return items.Convert<ReferenceRandomBonus>(); } }
        public Clamper Period { get { return period; } }

        public override IReference CreateItem(Dictionary<string, object> dictionary) {
            return new ReferenceRandomBonus(dictionary);
        }
    }
}
