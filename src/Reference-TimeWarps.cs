/*
 * Holds time warp reference entries, each with a price, a reward and a description translation
 * key, plus a collection that lists them as references and builds new ones from dictionaries. The
 * entries' own fields are filled through Unity serialization, and their Serialize and Deserealize
 * only pass through to the base class without adding keys.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor {

    [System.Serializable]
    public class ReferenceTimeWarp : Reference {
        [SerializeField] private ReferencePriceResource price;
        [SerializeField] private ReferenceRewardEarning reward;
        /// <summary>
        /// This default key is used by every warp whose description is not set otherwise.
        /// </summary>
        [SerializeField] private string description = "timeWarps.common.description";

        public ReferenceTimeWarp(Dictionary<string, object> dictionary) : base(dictionary) { }
        
        public string Description { get { return description; } }
        public ReferencePriceResource Price { get { return price; } }
        public ReferenceRewardResource Reward { get { return reward; } }

        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();

            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
            
        }
    }

    [System.Serializable]
    public class ReferenceTimeWarps : ReferenceCollection {

        [SerializeField] private List<ReferenceTimeWarp> items = null;

        public ReferenceTimeWarps() { }

        public override List<IReference> Items { get { return items.Convert<ReferenceTimeWarp>(); } }

        public override IReference CreateItem(Dictionary<string, object> dictionary) {
            return new ReferenceTimeWarp(dictionary);
        }
    }
}
