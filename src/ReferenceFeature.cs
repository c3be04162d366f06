/*
 * Holds feature references, each gated by a unit-level requirement, plus the collection that
 * creates them from dictionaries and converts its list to and from IReference.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceFeature : Reference
    {
        /// <summary>
        /// Only Unity serialization fills this field; neither constructor assigns it.
        /// </summary>
        [SerializeField]
        private RequirementUnitLevel requirement;

        public ReferenceFeature (Dictionary< string, object > dictionary) : base(dictionary)
        {
        }

        public ReferenceFeature() : base()
        {
        }

        public RequirementUnitLevel Requirement
        {
            get
            {
                return this.requirement;
            }
        }
    }

    [System.Serializable]
    public class ReferenceFeatures : ReferenceCollection
    {
        [SerializeField]
        private List <ReferenceFeature> items;

        public override List<IReference> Items
        {
            get
            {
                return this.items.Convert<IReference> ();
            }
        }

        public override void Save(List<IReference> list)
        {
            items = list.Convert< ReferenceFeature > ();
        }

        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceFeature(dictionary);
        }
    }
}
