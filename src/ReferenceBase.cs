/*
 * Base for one static reference entry with id, order and type, round-tripped through a dictionary.
 * Data finds the saved item whose ReferenceId equals this Id through the profile's collection for
 * Type. It keeps that item once found and looks a null result up again on the next read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public abstract class ReferenceBase : IReference
    {
        [SerializeField]
        private ReferenceType type;
        [System.NonSerialized]
        private Data data;

        [SerializeField]
        string id = string.Empty;
        [SerializeField]
        long order = -1;

        public ReferenceBase() { }

        public ReferenceBase(Dictionary<string, object> dictionary)
        {
            Deserealize(dictionary);
        }

        public long Order => order;

        public virtual string Id { get => id; set => id = value; }
        public virtual ReferenceType Type => type;

        public virtual Data Data
        {
            get
            {
                if (data == null)
                {
                    data = Type.GetData<Data>(Id);
                }
                return data;
            }
        }

        /// <summary>
        /// Type is written as a long because Deserealize reads it back with Extract&lt;long&gt;,
        /// whose cast needs a boxed long.
        /// </summary>
        public virtual Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>()
            {
            	["id"] = this.id,
                ["order"] = this.order,
                ["type"] = (long)this.Type,
			};
            return dictionary;
        }
        public virtual void Deserealize(Dictionary<string, object> dictionary)
        {
            // A null dictionary leaves all fields unchanged.
            if (dictionary == null)
            {
                return;
            }
            this.id = dictionary.Extract<string>("id");
            this.order = dictionary.Extract<long>("order");
            this.type = (ReferenceType)dictionary.Extract<long>("type");
        }
    }
}
