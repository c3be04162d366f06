/*
 * Defines an action reference that carries a universal reward and a price, a subclass whose price
 * comes from a serialized resource price, and the collection that creates those subclass entries
 * from dictionaries. Only the reward is written to and read from the dictionary; the price is not.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace CyreLor {
    [System.Serializable]
    public class ReferenceActionBase : Reference {
        [SerializeField] private ReferenceRewardUniversal reward;

        public ReferenceActionBase(Dictionary<string, object> dictionary) : base(dictionary) { }
        
        private IPrice price;
        public virtual IPrice Price {
            // The type check happens on each read. On a ReferenceAction this returns that class's
            // serialized price field, so a value given to the setter is ignored for it. On other
            // instances it returns whatever the setter stored, which is null until set.
            get { var action = this as ReferenceAction; return action != null ? (IPrice)action.Price : price; }
            set { price = value; }
        }
        public virtual ReferenceRewardUniversal Reward { get { return reward; } }

        public override Dictionary<string, object> Serialize() {
            var dictionary = base.Serialize();
            dictionary["reward"] = reward.Serialize();
            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
            // A fresh reward object is built from the "reward" sub-dictionary on each load instead
            // of updating the old one.
            reward = new ReferenceRewardUniversal(dictionary.Extract<Dictionary<string, object>>("reward"));
        }
    }
    [System.Serializable]
    public class ReferenceAction : ReferenceActionBase {
        [SerializeField] private ReferencePriceResource price;

        public ReferenceAction(Dictionary<string, object> dictionary) : base(dictionary) { }
        
        /// <summary>
        /// Hides the base Price with the inspector-set field; code that sees this only as the
        /// base type gets the same field from the base property.
        /// </summary>
        public new ReferencePriceResource Price { get { return price; } }

        public override Dictionary<string, object> Serialize() {
            Dictionary<string, object> dictionary = base.Serialize();
            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary) {
            base.Deserealize(dictionary);
        }
    }

    [System.Serializable]
    public class ReferenceActions : ReferenceCollection {
        [SerializeField] private List<ReferenceAction> items = null;

        public ReferenceActions() { }

        public override List<IReference> Items { get { return items.Convert<ReferenceAction>(); } }

        public override IReference CreateItem(Dictionary<string, object> dictionary) {
            // Every entry created from data is a ReferenceAction, so its base Price resolves to
            // the resource price.
            return new ReferenceAction(dictionary);
        }
    }
}
