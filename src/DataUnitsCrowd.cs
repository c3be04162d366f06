/*
 * Collection of crowd units. It finds the selected unit, a random unit, a unit not yet in the
 * scene and the neutral unit, and builds entries either from saved dictionaries or from references
 * of type Units.
 */
using System.Collections.Generic;

namespace CyreLor
{
	public class DataUnitsCrowd : DataCollection
	{
        public DataUnitsCrowd() : base()
		{
		}

		#region Properties       

        public DataUnitCrowd Current
        {
            get
            {
                DataUnitCrowd current = null;

                foreach (DataUnitCrowd item in Items)
                {
                    if (item.Used)
                    {
                        current = item;
                        break;
                    }
                }

                return current;
            }
            set
            {
                // Marks only the given item as used and clears all others; assigning null clears
                // every item.
                foreach (DataUnitCrowd item in Items)
                {
                    item.SetCurrent(value == item);
                }
            }
        }

        public DataUnitCrowd GetRandom(List<DataUnitCrowd> inScene)
        {
            DataUnitCrowd result = (DataUnitCrowd)Items.RandomElement();
            
            // Keeps drawing until the pick isn't in inScene, so at least one item must be outside
            // that list.
            for (; inScene.Contains(result); result = (DataUnitCrowd)Items.RandomElement())
            {
            }

            return result;
        }

        public DataUnitCrowd Random
        {
            get
            {
                return (DataUnitCrowd)Items.RandomElement();
            }
        }

        public DataUnitCrowd Neutral
        {
            get
            {
                DataUnitCrowd current = null;

                // Returns the first item whose reference is neutral, or null when there is none.
                foreach (DataUnitCrowd item in Items)
                {
                    if (item.Reference.IsNeutral)
                    {
                        current = item;
                        break;
                    }
                }

                return current;
            }
        }
        #endregion

        #region DataCollection

        protected override ReferenceType ReferenceType
		{
			get
			{
                return ReferenceType.Units;
			}
		}

        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataUnitCrowd(dictionary);
        }

        protected override Data Create(IReference reference)
        {
            // A new entry gets the current item count as its id; for example, it gets "2" when two
            // items already exist.
            return new DataUnitCrowd(Items.Count.ToString(), reference);
        }

        #endregion
	}
}
