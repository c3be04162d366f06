/*
 * Holds cube reference entries, each with a flag marking it as the default, plus the collection
 * that builds each entry from a dictionary and converts its list to and from IReference.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceCube : Reference
    {
        /// <summary>
        /// Stays false unless Unity serialization sets it, because neither constructor assigns it.
        /// </summary>
        [SerializeField]
        private bool isDefault = false;

        public ReferenceCube (Dictionary<string, object> dictionary) : base (dictionary)
        {
        }

        public ReferenceCube() : base ()
        {
        }

        public bool IsDefault
        {
            get
            {
                return this.isDefault;
            }
        }
    }

    [System.Serializable]
    public class ReferenceCubes : ReferenceCollection
    {
        [SerializeField]
        private List <ReferenceCube> items;

        public override List<IReference> Items
        {
            get
            {
                return this.items.Convert<IReference> ();
            }
        }

        public override void Save(List<IReference> list)
        {
            items = list.Convert< ReferenceCube > ();
        }

        /// <summary>
        /// Each dictionary handed in becomes one ReferenceCube.
        /// </summary>
        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceCube(dictionary);
        }
    }
}
