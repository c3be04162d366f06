/*
 * A scene-object inventory item whose id and weight come from serialized fields, with a default id
 * of -1 and a shop type set in code. It sends messages to its own subscriber list in registration
 * order. On Drop it detaches from its parent and sends Message.ItemDropped to that list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class InventoryItem : MonoBehaviour, IInventoryItem, IPickUpSender, ISender
    {
        [SerializeField]
        private int id = -1;

        [SerializeField]
        private int weight;

        /// <summary>
        /// Stays null until the Subscribers property first creates it.
        /// </summary>
        private List<ISubscriber> subscribers;

        #region Implementation of IDescription

        public string Description
        {
            get
            {
                return "[InventoryItem] " + name;
            }
            set
            {
                name = value;
            }
        }

        #endregion
        #region Implementation of ISender

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }
                return subscribers;
            }
        }

        /// <summary>
        /// A null subscriber is logged as an error and dropped, and duplicates are skipped.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                Debug.LogErrorFormat("Subscriber is null! {0}", Description);
                return;
            }
            if (Subscribers.Contains(subscriber))
            {
                return;
            }

            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        #endregion
        #region Implementation of IInventoryItem

        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// An auto-property, so it is not serialized and must be set in code; Inventory uses it to
        /// pick the slot and to look up the slot again when dropping.
        /// </summary>
        public ItemShopType ItemType { get; set; }

        public int Weight
        {
            get
            {
                return weight;
            }
            set
            {
                weight = value;
            }
        }

        public override string ToString()
        {
            return $"{name}=>[Type: {ItemType}; Weight: {Weight}]";
        }

        /// <summary>
        /// The item is unparented before the event, so subscribers already see it outside its
        /// former holder's hierarchy.
        /// </summary>
        public void Drop()
        {
            transform.SetParent(null);
            Event(Message.ItemDropped);
        }

        #endregion
    }
}
