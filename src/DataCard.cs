/*
 * Runtime card data that derives a boolean color from its reference's suit and saves only the open
 * flag on top of the base data.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataCard : Data
    {
        public bool isOpen { get; private set; }
        public bool inHouse { get; private set; }
        public bool inDeck { get; private set; }
        public bool isOnTop { get; private set; }
        public int numberInColmn { get; private set; }
        public bool color;
        public bool Color => color;
        public DataCard(string id, IReference reference) : base(id, reference)
        {
            // Suit 0 or 1 gives true and any higher suit gives false; this constructor needs the
            // reference to be a ReferenceCard, because the cast throws otherwise.
            this.color = ((ReferenceCard)this.Reference).Suit < 2 ? true : false;
        }

        public DataCard(Dictionary<string, object> data) : base(data)
        {
            // A saved card whose reference is gone still loads (Serialize drops it later).
            ReferenceCard card = this.Reference as ReferenceCard;
            this.color = card != null && card.Suit < 2;
        }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            // isOpen is the only card-specific value that Serialize writes and that is read back
            // here; the other flags are not persisted.
            this.isOpen = data.Extract<bool>("isOpen");
        }

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> dictionary = base.Serialize();
            dictionary["isOpen"] = this.isOpen;
            return dictionary;
        }
    }
}
