/*
 * Collects all seasons and keeps at most one of them marked current. The Current setter clears
 * every other season while marking the chosen one. Lookup is by the reference's GalleryId, and
 * random picks are taken from Items.
 */
using System;
using System.Collections.Generic;
using CyreLor;
using UnityEngine;

namespace CyreLor
{
    public class DataSeasons : DataCollection
    {
        public DataSeasons() { }

        /// <summary>
        /// Returns the first season with Current set, or null when none has it.
        /// </summary>
        public DataSeason Current
        {
            get
            {
                DataSeason result = null;
                foreach (Data data in Items)
                {
                    DataSeason insideOut = (DataSeason)data;
                    if (insideOut.Current)
                    {
                        result = insideOut;
                        break;
                    }
                }
                return result;
            }
            set
            {
                // Each season gets SetCurrent(value == season). Assigning null therefore clears
                // every season, and only seasons whose flag changes send an update.
                foreach (Data data in Items)
                {
                    DataSeason insideOut = (DataSeason)data;
                    insideOut.SetCurrent(value == insideOut);
                }
            }
        }

        /// <summary>
        /// Redraws while the pick is in inScene. At least one item must lie outside inScene for the
        /// loop to end.
        /// </summary>
        public DataSeason GetRandom(List<DataSeason> inScene)
        {
            DataSeason data = (DataSeason)Items.RandomElement();

            while (inScene.Contains(data))
            {
                data = (DataSeason)Items.RandomElement();
            }

            return data;
        }

        public DataSeason Random => (DataSeason)Items.RandomElement();
        protected override ReferenceType ReferenceType => ReferenceType.Seasons;
        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataSeason(dictionary);
        }
        protected override Data Create(IReference reference)
        {
            // The new season's id is its position at creation: "0", "1" and so on.
            return new DataSeason(Items.Count.ToString(), reference);
        }
        /// <summary>
        /// Linear search that returns the first season whose reference GalleryId matches, or null.
        /// </summary>
        public DataSeason GetById(int galleryId)
        {
            Debug.LogFormat("In Items with length {0} get elem by id = {1}", Items.Count, galleryId);
            foreach (DataSeason unit in Items)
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
        /// Ignores unknown ids and seasons not bought. Other seasons are cleared, so only one
        /// ends up current.
        /// </summary>
        public void TrySetCurrent(int galleryId)
        {
            DataSeason unit = GetById(galleryId);
            if (unit != null && unit.Bought)
            {
                Current = unit;
            }
        }
    }
}
