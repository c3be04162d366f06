/*
 * Serializable card definition holding a suit and a value, stored in the dictionary as long
 * integers under "suit" and "value".
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceCard : Reference
    {
        [SerializeField] private int suit = 0;
        [SerializeField] private int cardValue = 1;

        public int Suit { get => suit; private set => suit = value; }
        public int CardValue => cardValue;

        public ReferenceCard(Dictionary<string, object> dictionary) : base(dictionary)
        {

        }

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> dictionary = base.Serialize();
            dictionary["suit"] = (long)suit;
            dictionary["value"] = (long)cardValue;
            return dictionary;
        }

        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
            // Values are read as long and narrowed to int, matching the long boxing in Serialize;
            // the key for cardValue is "value", not "cardValue".
            this.suit = (int)dictionary.Extract<long>("suit");
            this.cardValue = (int)dictionary.Extract<long>("value");
        }
    }
}
