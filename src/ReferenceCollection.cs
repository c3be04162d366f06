/*
 * Abstract set of reference entries whose list comes from the subclass through Items. A copy
 * sorted by Order and an index by id are built on first use and then reused. Deserealize merges
 * each element of 'items' through Update: unknown ids are created with CreateItem and the list is
 * handed to Save, while known ids are updated in place. Type comes from the first item when there
 * is one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public abstract class ReferenceCollection
    {
        List<IReference> itemsSorted;
        Dictionary<string, IReference> itemsDict;

        public abstract List<IReference> Items { get; }

        [SerializeField]
        private ReferenceType type;

        public abstract IReference CreateItem(Dictionary<string, object> dictionary);

        [SerializeField] bool fullInitialize = true;
        public ReferenceCollection() { }

        public ReferenceCollection(Dictionary<string, object> dictionary)
        {
            Deserealize(dictionary);
        }

        public bool FullInitialize => fullInitialize;

        /// <summary>
        /// Built once, so entries added to or removed from Items afterwards do not appear here.
        /// List.Sort is not stable, so entries with equal Order may come out in either order.
        /// </summary>
        public virtual List<IReference> ItemsSorted
        {
            get
            {
                if (itemsSorted == null)
                {
                    itemsSorted = new List<IReference>(Items);
                    itemsSorted.Sort((r1, r2) =>
                    {
                        return r1.Order.CompareTo(r2.Order);
                    });
                }
                return itemsSorted;
            }
        }

        /// <summary>
        /// Also built once; Update keeps it current for new ids, but Remove does not touch it. With
        /// duplicate ids the later entry wins.
        /// </summary>
        public Dictionary<string, IReference> ItemsDict
        {
            get
            {
                if (itemsDict == null)
                {
                    itemsDict = new Dictionary<string, IReference>();
                    if (Items != null)
                    {
                        foreach (IReference item in Items)
                        {
                            itemsDict[item.Id] = item;
                        }
                    }
                }
                return itemsDict;
            }
        }

        /// <summary>
        /// The first item's type takes priority over the deserialised field whenever Items is not
        /// empty.
        /// </summary>
        public virtual ReferenceType Type
        {
            get
            {
                if (Items.Count > 0)
                {
                    return Items[0].Type;
                }

                return type;
            }
        }


        /// <summary>
        /// An unknown id logs an error and returns the null reference cast to T.
        /// </summary>
        public T GetRef<T>(string referenceId) where T : IReference
        {
            IReference reference = null;

            if (!ItemsDict.TryGetValue(referenceId, out reference))
            {
                Debug.LogErrorFormat("Can't find resource: '{0}'", referenceId);
            }

            return (T)reference;
        }

        public virtual Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            List<object> items = new List<object>();
            foreach (IReference item in Items)
            {
                items.Add(item.Serialize());
            }
            dictionary["items"] = items;
            // Stored as a long so Deserealize's Extract<long> reads it back from a directly
            // round-tripped dictionary.
            dictionary["type"] = (long)this.Type;
            return dictionary;
        }

        public virtual void Deserealize(Dictionary<string, object> dictionary)
        {
            List<object> items = dictionary.Extract<List<object>>("items");
            if (items != null)
            {
                foreach (object item in items)
                {
                    Update((Dictionary<string, object>)item);
                }
            }
            else
            {
                Debug.LogError("itemsData == null");
            }

            type = (ReferenceType)dictionary.Extract<long>("type");
        }

        /// <summary>
        /// The serialised form of the last item serves as the template for a new one, so Items must
        /// not be empty.
        /// </summary>
        public virtual Dictionary<string, object> NewItem()
        {
            Dictionary<string, object> dictionary = Items[Items.Count - 1].Serialize();
            return dictionary;
        }

        /// <summary>
        /// When several entries share the id, the last one is removed; Save is called even when
        /// none matched.
        /// </summary>
        public void Remove(string id)
        {
            List<IReference> list = Items;

            IReference reference = null;
            foreach (IReference item in list)
            {
                if (item.Id == id)
                {
                    reference = item;
                }
            }
            list.Remove(reference);
            Save(list);
        }

        public void Update(Dictionary<string, object> item)
        {
            string id = item.Extract<string>("id");
            IReference data = null;
            // ItemsDict is refreshed after the add, so a second update with the same new id
            // updates that item.
            if (!ItemsDict.TryGetValue(id, out data))
            {
                IReference newReference = CreateItem(item);
                List<IReference> list = Items;
                list.Add(newReference);
                ItemsDict[id] = newReference;
                Save(list);
            }
            else
            {
                // Known ids are changed in place, and Save is not called for them.
                data.Deserealize(item);
            }
        }
        public virtual void Save(List<IReference> list)
        {
        }
    }
}
