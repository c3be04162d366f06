/*
 * Describes a roulette: a resource price and an ad price, a weighted reward set, a timed resource
 * requirement and a MaxADS value that defaults to 3. These are filled through Unity serialization;
 * Serialize and Deserealize add no keys to the base ones. A collection creates roulettes from
 * dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CyreLor {
    [System.Serializable]
    public class ReferenceRoulette : Reference {
        [SerializeField] private ReferencePriceResource price = null;
        [SerializeField] private ReferencePriceAds adsPrice = null;
        [SerializeField] private ReferenceRewardsWeight rewards = null;
        [SerializeField] private RequirementTimeResource resourceTimer = null;
        [SerializeField] private double maxADS = 3;

        public ReferenceRoulette(Dictionary<string, object> dictionary) : base(dictionary) { }

        public double MaxADS { get { return maxADS; } }
        /// <summary>
        /// The timed resource requirement is exposed only through IRequirement.
        /// </summary>
        public IRequirement Requirement { get { return resourceTimer; } }
        public IPrice Price { get { return price; } }
        public ReferencePriceAds AdsPrice { get { return adsPrice; } }
        public ReferenceRewardsWeight Rewards { get { return rewards; } }

        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();

            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
        }
    }

    [System.Serializable]
    public class ReferenceRoulettes : ReferenceCollection {
        
        [SerializeField] private List<ReferenceRoulette> items = null;

        public ReferenceRoulettes() { }

        public override List<IReference> Items { get { return items.Convert<ReferenceRoulette>(); } }

        public override IReference CreateItem(Dictionary<string, object> dictionary) {
            return new ReferenceRoulette(dictionary);
        }
    }
}
