/*
 * A price made of one or more currency amounts, stored as an array and read by currency through a
 * dictionary built on the first lookup. An int converts to a credits-only Cost and back, so a
 * plain number can stand in for a price.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class Cost
    {
        public Cost()
        {
        }

        public Cost(int value)
        {
            this.valutas = new Valuta[] { new Valuta(value) };
        }

        public Cost(ValutaName valuta, int value)
        {
            this.valutas = new Valuta[] { new Valuta(valuta, value) };
        }

        public Cost(Valuta[] valutas)
        {
            this.valutas = valutas;
        }

        [SerializeField] private Valuta[] valutas;

        private Dictionary<ValutaName, Valuta> valutasByName;


        /// <summary>
        /// Yields the Credits amount, or -1 when the cost has no Credits entry.
        /// </summary>
        public static implicit operator int(Cost value)
        {
            return value.GetCost(ValutaName.Credits);
        }

        public static implicit operator Cost(int value)
        {
            return new Cost(value);
        }


        public int GetCost(ValutaName name)
        {
            // The cache is built once from the array. Each currency may appear only once, because
            // Dictionary.Add throws on a repeated key.
            if (valutasByName == null)
            {
                valutasByName = new Dictionary<ValutaName, Valuta>();

                for (int i = 0; i < valutas.Length; i++)
                {
                    valutasByName.Add(valutas[i].Name, valutas[i]);
                }
            }

            Valuta valuta = null;

            if (valutasByName.TryGetValue(name, out valuta))
            {
                return valuta.Value;
            }


            // -1 marks a currency that this cost does not contain.
            return -1;
        }

        /// <summary>
        /// Shows only the first amount, whatever its currency.
        /// </summary>
        public override string ToString()
        {
            return valutas[0].Value.ToString();
        }
    }
}
