/*
 * A plain C# inventory item with no scene object. It has an id and a stack count, and the
 * inventory lowers the count as units are used up. It is also a message sender: subscribers added
 * through AddSubscriber get every message passed to Event, in the order they were added. Its type
 * is fixed as consumable and its weight as 1, so a stack adds one unit toward the inventory weight
 * limit whatever its Count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class Consumable : IInventoryItem, IPickUpSender, ISender
    {
        /// <summary>
        /// Stays null until the Subscribers property first creates it.
        /// </summary>
        private List<ISubscriber> subscribers;

        public Consumable(int id, int count)
        {
            Id = id;
            Count = count;
        }

        #region Implementation of IDescription

        public string Description
        {
            get; set;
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
        /// A null subscriber is logged and rejected, and a subscriber already in the list is
        /// ignored, so each one hears an Event once at most.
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
            get; set;
        }

        public int Count
        {
            get; set;
        }

        public ItemShopType ItemType => ItemShopType.ItemConsumable;

        public int Weight => 1;

        /// <summary>
        /// Only writes a log message; unlike the scene-object item, nothing is detached and no
        /// ItemDropped event is sent.
        /// </summary>
        public void Drop()
        {
            Debug.LogFormat("Shell dropped!");
        }

        #endregion
    }
}
