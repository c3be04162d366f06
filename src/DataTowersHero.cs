/*
 * Creates DataTowerHero items for tower references or saved dictionaries. A new item's id is its
 * position when created.
 */
using System.Collections.Generic;
using CyreLor;
using UnityEngine;

namespace CyreLor
{
    public class DataTowersHero : DataCollection
    {
        public DataTowersHero() { }
        protected override ReferenceType ReferenceType => ReferenceType.Towers;
        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataTowerHero(dictionary);
        }
        protected override Data Create(IReference reference)
        {
            return new DataTowerHero(Items.Count.ToString(), reference);
        }
    }    
}
