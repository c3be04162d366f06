/*
 * Each frame, casts a ray from the main camera through the mouse position. When the hit object
 * carries an InteractiveItemController, it broadcasts ShowDropedItem with the hit transform to its
 * subscribers, the UI among them. It also listens on the UI channel, where ViewInteractiveUse
 * shows or hides this GameObject. It starts inactive, so Update runs only after the UI enables it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyreLor.UI;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;
using CyreLor;

namespace CyreLor
{
    public class InteractiveItemDetector : MonoBehaviour, ISender, ISubscriber
    {
        private List<ISubscriber> subscribers = new List<ISubscriber>();

        public string Description
        {
            get { return "[InteractiveItemDetector] " + name; }
            set { name = value; }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (this.subscribers == null) this.subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            // Duplicates are ignored, so each subscriber receives an event once.
            if (subscribers.Contains(subscriber)) return;

            subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }

        public void Event(Message type, params Object[] parameters)
        {
            // Subscribers are called in the order they were added.
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }

        public void Reaction(Message type, params Object[] parameters)
        {
            switch (type)
            {
                case Message.ShowDropedItem:
                    break;

                case Message.ViewInteractiveUse:
                    gameObject.SetActive(parameters.Get<bool>(0));
                    break;
            }
        }

        private void Start()
        {
            // Both directions are linked before deactivating: the UI receives this detector's
            // events, and this detector receives the UI's messages.
            AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

        private void Update()
        {
            RaycastHit raycastHit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out raycastHit))
            {
                InteractiveItemController interactiveItemController =
                    raycastHit.transform.gameObject.GetComponent<InteractiveItemController>();
                if (interactiveItemController != null)
                {
                    // Fires on every frame the cursor stays over the item, not only when it first
                    // arrives.
                    Event(Message.ShowDropedItem, raycastHit.transform);
                }
            }
        }
    }
}
