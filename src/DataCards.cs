/*
 * Collection of DataCard items that builds cards from a saved dictionary or from a reference, with
 * a random-pick accessor.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataCards : DataCollection
    {
        protected override ReferenceType ReferenceType => ReferenceType.Units;

        public DataCards() : base() { }

        public DataCard Random => (DataCard)Items.RandomElement();

        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataCard(dictionary);
        }

        protected override Data Create(IReference reference)
        {
            // The id is the current item count, so the first card added to an empty collection
            // gets id "0".
            return new DataCard(Items.Count.ToString(), reference);
        }
    }

}
