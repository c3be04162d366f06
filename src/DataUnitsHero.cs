using System;
using System.Collections.Generic;
using CyreLor;
using UnityEngine;

namespace CyreLor
{
    public class DataUnitsHero : DataCollection
    {
        public DataUnitsHero() { }

        /// <summary>
        /// Returns the first hero marked current, or null when none is.
        /// </summary>
        public DataUnitHero Current
        {
            get
            {
                DataUnitHero result = null;
                foreach (Data data in Items)
                {
                    DataUnitHero hero = (DataUnitHero)data;
                    if (hero.Current)
                    {
                        result = hero;
                        break;
                    }
                }
                return result;
            }
            set
            {
                // Only the given hero stays current; passing null clears them all.
                foreach (Data data in Items)
                {
                    DataUnitHero hero = (DataUnitHero)data;
                    hero.SetCurrent(value == hero);
                }
            }
        }

        /// <summary>
        /// Draws again until the hero isn't in inScene. If inScene holds every hero this never
        /// ends.
        /// </summary>
        public DataUnitHero GetRandom(List<DataUnitHero> inScene)
        {
            DataUnitHero data = (DataUnitHero)Items.RandomElement();

            while (inScene.Contains(data))
            {
                data = (DataUnitHero)Items.RandomElement();
            }

            return data;
        }

        public DataUnitHero Random => (DataUnitHero)Items.RandomElement();
        /// <summary>
        /// How many heroes are not bought yet; pickers of distinct unbought heroes stop there.
        /// </summary>
        public int UnboughtCount => Items.FindAll(u => !((DataUnitHero)u).Bought).Count;
        protected override ReferenceType ReferenceType => ReferenceType.Units;
        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataUnitHero(dictionary);
        }
        protected override Data Create(IReference reference)
        {
            // The new item's id is its position at creation time.
            return new DataUnitHero(Items.Count.ToString(), reference);
        }
        public DataUnitHero GetById(int galleryId)
        {
            Debug.LogFormat("In Items with length {0} get elem by id = {1}", Items.Count, galleryId);
            foreach (DataUnitHero unit in Items)
            {
                if (unit.Reference.GalleryId == galleryId)
                {
                    Debug.Log("Check id: " + unit.Reference.GalleryId + " galleryId: " + galleryId);
                    return unit;
                }
            }
            return null;
        }
        /// <summary>
        /// Does nothing yet, even for a bought hero.
        /// </summary>
        public void TrySetCurrent(DataUnitHero unit)
        {
            if (unit.Bought)
            {
            }
        }
    }
}
