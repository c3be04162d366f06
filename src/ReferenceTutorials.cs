/*
 * A collection of tutorial references that builds each entry with ReferenceTutorial's dictionary
 * constructor and converts its list to and from IReference.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceTutorials : ReferenceCollection
    {
        [SerializeField]
        private List<ReferenceTutorial> items;

        public override List<IReference> Items
        {
            get
            {
                return this.items.Convert<IReference>();
            }
        }

        public override void Save(List<IReference> list)
        {
            items = list.Convert<ReferenceTutorial>();
        }

        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceTutorial(dictionary);
        }

    }
}
