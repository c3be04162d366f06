/*
 * Lets an object receive impacts and announce them. Interact starts the impact on the Settings
 * from the settings container on the same GameObject, then broadcasts Message.ImpactApplied to
 * every registered subscriber. The container reference and the subscriber list are created lazily
 * on first use, and Reaction is an empty hook for subclasses.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class BuffInteractor : MonoBehaviour, IBuffInteractor
    {
        [SerializeField] private BuffInteractorType type;
        private ISettingsContainer container;
        private List<ISubscriber> subscribers;

        /// <summary>
        /// Looked up with GetComponent on first access and cached; a lookup that returns null is
        /// retried on the next access.
        /// </summary>
        private ISettingsContainer Container
        {
            get
            {
                if (container == null)
                    container = GetComponent<ISettingsContainer>();
                return container;
            }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                    subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        /// <summary>
        /// Null subscribers are logged and rejected, and a subscriber already in the list is not
        /// added a second time.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                Debug.LogErrorFormat("Subscriber is null! {0}", Description);
                return;
            }
            if (Subscribers.Contains(subscriber))
                return;
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
                Subscribers[i].Reaction(message, parameters);
        }

        /// <summary>
        /// The setter renames the GameObject itself, so reading back yields the new name with the
        /// '[BuffInteractor] ' prefix.
        /// </summary>
        public string Description { get => "[BuffInteractor] " + name; set => name = value; }

        public virtual void Reaction(Message message, params object[] parameters)
        {

        }

        public BuffInteractorType Type
        {
            get => type;
            set => type = value;
        }

        public void Interact(IImpact impact)
        {
            Debug.LogFormat(this, "'{0}' interact with impact '{1}'", name, impact.ToString());
            impact.Begin(Container.GetSettings());
            Event(Message.ImpactApplied);
        }
    }
}
