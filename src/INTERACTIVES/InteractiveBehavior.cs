/*
 * Makes a scene object usable by the player. It registers itself with the shared interactive
 * container while interactable and forwards highlight requests to an IHighlightableObject. On Use
 * it broadcasts Message.Use with the player id to its own subscribers. The container decides which
 * interactive is current and calls SetHighlighted and Use on it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.INTERACTIVES
{

    public class InteractiveBehavior : MonoBehaviour, IInteractiveBehaviour
    {
        #region Inspector

        [SerializeField] private bool interactable = true;
        [SerializeField] private IHighlightableObject highligter;

        [SerializeField] private Transform usePoint;
        #endregion
    
        #region IInteractiveBehaviour

        public bool Interactable
        {
            get
            {
                return interactable;
            }
            set
            {
                // Setting true calls AddInteractive even if the object is already interactable,
                // and the container does not check for duplicates; setting false removes one
                // entry.
                interactable = value;
                if (value) 
                {
                    ExtensionsBase.Instance<IInteractiveContainer>(StaticType.InteractiveContainer).AddInteractive(this);
                }
                else
                {
                    ExtensionsBase.Instance<IInteractiveContainer>(StaticType.InteractiveContainer).RemoveInteractive(this);
                }
            }
        }
    
        #endregion
    
        #region ISender

        public string Name
        {
            get
            {
                return gameObject.name;
            }
        }

        public Transform Transform
        {
            get
            {
                return transform;
            }
        }
        public string Description
        {
            get
            {
                return "[InteractiveBehavior] " + name;
            }
            set
            {
                name = value;
            }
        }

        private List<ISubscriber> subscribers;
    
        /// <summary>
        /// Created on first access, so subscribers can be added before Start.
        /// </summary>
        public List<ISubscriber> Subscribers { get { if (subscribers == null) { subscribers = new List<ISubscriber>(); } return subscribers; } }

        public void AddSubscriber(ISubscriber subscriber)
        {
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

        /// <summary>
        /// Walks the live list by index and re-reads Count each step, so a subscriber added during
        /// dispatch is reached in the same pass.
        /// </summary>
        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }
        #endregion

        #region Unity callbacks
    
        private void Start()
        {
            if (interactable)
            {
                ExtensionsBase.Instance<IInteractiveContainer>(StaticType.InteractiveContainer).AddInteractive(this);
            }

            // The inspector value wins; otherwise a component on the same object is looked up
            // once, and a missing one turns SetHighlighted into a no-op.
            if (highligter == null)
            {
                highligter = GetComponent<IHighlightableObject>();
            }
        }
    

        #endregion

        public void SetHighlighted(bool value)
        {
            if (highligter != null)
            {
                highligter.SetHighlighted(value);
            }
        }

        /// <summary>
        /// Virtual so subclasses can act directly; the base only relays the player id to
        /// subscribers.
        /// </summary>
        public virtual void Use(int playerId)
        {
            Event(Message.Use, playerId);
        }
    
        private void OnDestroy()
        {
            // The container may already be destroyed when this object is, so removal is skipped
            // rather than fetching a missing instance.
            if (ExtensionsBase.Exists(StaticType.InteractiveContainer))
            {
                ExtensionsBase.Instance<IInteractiveContainer>(StaticType.InteractiveContainer).RemoveInteractive(this);
            }
        }
    }

}
