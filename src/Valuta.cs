/*
 * One currency amount: which currency and how many units, both serialized and read-only from code.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class Valuta
    {
        public Valuta()
        {
        }

        /// <summary>
        /// A bare amount is taken to be credits, which is how Cost builds itself from an int.
        /// </summary>
        public Valuta(int value)
        {
            this.name = ValutaName.Credits;
            this.value = value;
        }

        public Valuta(ValutaName name, int value)
        {
            this.name = name;
            this.value = value;
        }

        [SerializeField] private ValutaName name;

        [SerializeField] private int value;

        [SerializeField] private string key = string.Empty;


        public ValutaName Name
        {
            get
            {
                return name;
            }
        }
        public int Value
        {
            get
            {
                return value;
            }
        }
    }
}
