/*
 * Holds tutorial steps plus an index of them by Level, which is built lazily from the serialized
 * list the first time it is requested.
 */
using System.Collections.Generic;
using UnityEngine;


namespace CyreLor
{
    [System.Serializable]
    public class ReferenceTutorialSteps : ReferenceCollection
    {
        [SerializeField]
        private List<ReferenceTutorialStep> items;

        /// <summary>
        /// Cache behind ItemsByLevel. Save does not clear it, so once built it keeps reflecting the
        /// list as it was at that time.
        /// </summary>
        private Dictionary<long, ReferenceTutorialStep> itemsByLevel;

        public ReferenceTutorialSteps()
        {
        }

        public ReferenceTutorialSteps(Dictionary<string, object> dictionary) : base(dictionary)
        {
        }

        public override List<IReference> Items
        {
            get
            {
                return this.items.Convert<IReference>();
            }
        }

        public Dictionary<long, ReferenceTutorialStep> ItemsByLevel
        {
            get
            {
                if (this.itemsByLevel == null)
                {
                    this.itemsByLevel = new Dictionary<long, ReferenceTutorialStep>();
                    foreach (var item in items)
                    {
                        // Steps that share a Level overwrite each other, and the later one in the
                        // list wins. With Orders 1, 2, 2, key 2 maps to the third step.
                        this.itemsByLevel[item.Level] = item;
                    }
                }
                return this.itemsByLevel;
            }
        }

        public override void Save(List<IReference> list)
        {
            items = list.Convert<ReferenceTutorialStep>();
        }

        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceTutorialStep(dictionary);
        }
    }
}
