/*
 * Base for single-instance services that register in StaticContainer under their StaticType and
 * broadcast messages to a subscriber list. Awake registers the instance. OnDestroy unregisters it
 * and removes it from the UI service's subscribers. Subclasses override StaticType, Description
 * and Reaction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class StaticPattern : IStatic, ISender, ISubscriber
    {
        public virtual string Description
        {
            get
            {
                return "[StaticPattern] ";

            }
            set
            {

            }
        }

        /// <summary>
        /// Created on first access, so subscribers can be added before anything else uses the list.
        /// </summary>
        private List<ISubscriber> subscribers;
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

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                Debug.LogErrorFormat("Subscriber is null! {0}", Description);

                return;
            }


            // Each subscriber is kept once, so repeated adds do not double its messages.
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
            Subscribers.Event(message, parameters);
        }

        /// <summary>
        /// The base reaction ignores every message; subclasses override it to handle their own.
        /// </summary>
        public virtual void Reaction(Message message, params object[] parameters)
        {           
            switch (message)
            {
                case Message.None:
                    break;
            }
        }


        public virtual bool IsEmpty
        {
            get
            {
                return false;
            }
        }


        public virtual StaticType StaticType
        {
            get
            {
                return StaticType.StaticPattern;
            }
        }

        /// <summary>
        /// Overwrites any instance that already holds this type's slot.
        /// </summary>
        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }
        public void DeleteInstance()
        {
            // This clears the slot only while this instance still holds it.
            if (ReferenceEquals(StaticContainer.Get(this.StaticType), this))
            {
                StaticContainer.Set(this.StaticType, null);
            }
        }

        protected virtual void Awake()
        {
            SaveInstance();
        }
        protected virtual void OnDestroy()
        {
            DeleteInstance();

            StaticContainer.Get(StaticType.UI).RemoveSubscriber(this);
        }
    }
}
