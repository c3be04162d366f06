/*
 * Holds the saved items of one ReferenceType in a list and two indexes: Dictionary by ReferenceId
 * and DictionaryId by item Id. Load reads the 'items' array, merging entries whose Id is already
 * known. Init then creates items for reference entries that have none yet, when the reference
 * collection asks for full initialisation. Each item added through Add calls Send on change, which
 * sets Changed and raises OnChangedCollection; Save writes to Files only while Changed is set.
 * Subclasses supply the type and the Create overloads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public abstract class DataCollection
    {
        private Dictionary<string, Data> dictionary;
        private Dictionary<string, Data> dictionaryId;
        [System.NonSerialized]
        ReferenceCollection reference;

        protected abstract ReferenceType ReferenceType { get; }
        readonly List<Data> items = new List<Data>();

        protected DataCollection() { }

        public System.Action OnChangedCollection { get; set; }

        public bool Changed { get; set; }

        public virtual List<Data> Items => items;

        public Dictionary<string, Data> Dictionary
        {
            get
            {
                if (dictionary == null)
                {
                    dictionary = new Dictionary<string, Data>();
                }
                return dictionary;
            }
        }

        public Dictionary<string, Data> DictionaryId
        {
            get
            {
                if (dictionaryId == null)
                {
                    dictionaryId = new Dictionary<string, Data>();
                }
                return dictionaryId;
            }
        }


        /// <summary>
        /// Looks up by ReferenceId, not by item Id. A found item of another type gives null through
        /// the 'as' cast, without a log.
        /// </summary>
        public T GetItem<T>(string id) where T : Data
        {
            Data data = null;
            if (Dictionary.TryGetValue(id, out data))
            {
                return data as T;
            }

            Debug.LogErrorFormat("'{0}' data '{1}' was not found!", Reference.Type, id);
            return null;
        }

        /// <summary>
        /// Cached once non-null; a null lookup is tried again on the next read.
        /// </summary>
        public ReferenceCollection Reference
        {
            get
            {
                if (reference == null)
                {
                    reference = ReferenceType.GetRefs<ReferenceCollection>();
                }
                return reference;
            }
        }

        /// <summary>
        /// An entry whose Id is already indexed is deserialised into the existing item, which keeps
        /// its subscription. Otherwise Create builds a new one, and an empty Id drops it. Two items
        /// with the same ReferenceId both stay in Items, but Dictionary keeps the later one.
        /// </summary>
        protected virtual void Add(Dictionary<string, object> dictionary)
        {
            Data data = null;
            if (DictionaryId.TryGetValue(dictionary.Extract<string>("id"), out data))
            {
                data.Deserealize(dictionary);
                return;
            }

            data = Create(dictionary);

            if (data.Id.IsNullOrEmpty())
            {
                return;
            }

            Items.Add(data);
            Dictionary[data.ReferenceId] = data;
            DictionaryId[data.Id] = data;

            data.OnChangedItem += Send;
        }

        protected virtual void Add(Data data)
        {
            Items.Add(data);
            Dictionary[data.ReferenceId] = data;
            DictionaryId[data.Id] = data;

            data.OnChangedItem += Send;
        }

        public virtual void Send()
        {
            // Changed is set before the event so a handler that calls Save writes this change.
            Changed = true;
            if (OnChangedCollection != null)
            {
                OnChangedCollection.Invoke();
            }
        }

        /// <summary>
        /// Does nothing when nothing changed since the last save; Changed is cleared only after
        /// PutIntoFile returns.
        /// </summary>
        public void Save()
        {
            if (!Changed) return;
            StaticType.Files.Instance<IFiles>().PutIntoFile(ReferenceType, Serialize());
            Changed = false;
        }

        protected virtual Data Create(Dictionary<string, object> dictionary)
        {
            return null;
        }

        protected virtual Data Create(IReference reference)
        {
            return null;
        }

        /// <summary>
        /// The reference is resolved in the collection for this type; GetRef logs a missing id and
        /// hands null on to Create.
        /// </summary>
        protected virtual Data Create(string referenceId)
        {
            ReferenceCollection reference = ReferenceType.GetRefs<ReferenceCollection>();
            if (reference != null)
            {
                Data data = Create(reference.GetRef<ReferenceBase>(referenceId));
                return data;
            }
            return null;
        }

        public virtual void Load(Dictionary<string, object> data)
        {
            Extract(data);
            Init();
            // Every load marks the collection changed, so the next Save writes, which also
            // persists items Init created.
            Changed = true;
        }

        public virtual void Load()
        {
            Load(StaticType.Files.Instance<IFiles>().GetFromFile(ReferenceType));
        }

        public virtual void Load(string key, Dictionary<string, object> data)
        {
            Load(data.Extract<Dictionary<string, object>>(key));
        }

        /// <summary>
        /// Each element of 'items' must be a Dictionary&lt;string, object&gt;, since the cast
        /// throws on anything else. A missing 'items' key leaves the collection as it was.
        /// </summary>
        protected virtual void Extract(Dictionary<string, object> fullData)
        {
            List<object> itemsData = fullData.Extract<List<object>>("items");
            if (itemsData != null)
            {
                foreach (object item in itemsData) Add((Dictionary<string, object>)item);
            }
        }

        protected virtual void Init()
        {
            ReferenceCollection reference = StaticType.ReferencesContainer.Instance<IReferencesContainer>().GetRefs<ReferenceCollection>(ReferenceType);
            if (reference != null && reference.FullInitialize)
            {
                foreach (IReference item in reference.Items)
                {
                    // Contains checks Dictionary, whose keys are ReferenceIds, so a reference
                    // entry is skipped when an item already points at it.
                    if (Contains(item.Id))
                    {
                        continue;
                    }
                    Add(Create(item));
                }
            }
        }

        public void Add(string referenceId)
        {
            Add(Create(referenceId));
            Send();
        }

        /// <summary>
        /// Removes only the last item from the list and from both dictionaries.
        /// </summary>
        public void Remove()
        {
            if (Items.Count == 0)
            {
                return;
            }

            Data data = Items[Items.Count - 1];

            Items.Remove(data);
            Data indexed;
            // Another item with the same ReferenceId may own this key, so the entry is removed
            // only when it points at the item being removed.
            if (Dictionary.TryGetValue(data.ReferenceId, out indexed) && indexed == data)
            {
                Dictionary.Remove(data.ReferenceId);
            }
            DictionaryId.Remove(data.Id);
            data.OnChangedItem -= Send;
            Send();
        }

        public bool Contains(string key)
        {
            return Dictionary.ContainsKey(key);
        }

        public virtual Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> fullData = new Dictionary<string, object>();
            List<object> itemsData = new List<object>();
            foreach (Data item in Items)
            {
                // Items whose reference no longer resolves are left out of the output; Reference
                // logs a lookup error for each.
                if (item.Reference == null)
                {
                    continue;
                }

                itemsData.Add(item.Serialize());
            }
            fullData["items"] = itemsData;
            return fullData;
        }
    }
}
