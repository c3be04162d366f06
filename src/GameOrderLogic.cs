/*
 * Sits between the UI and the scene manager. On Start it subscribes to UI messages and adds the
 * scene manager as its own subscriber, and a ToBattle message whose first string parameter is null
 * or empty makes it broadcast LoadLevelRequest. It also registers itself in StaticContainer under
 * GameOrderLogic, or clears that entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class GameOrderLogic : MonoBehaviour, IGameOrderLogic
    {
        List<ISubscriber> subscribers;

        public string Description
        {
            get => "[GameOrderLogic] " + name;
            set
            {
                name = value;
            }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                // Created on first access, so subscribers can be added before Start runs.
                subscribers = subscribers ?? new List<ISubscriber>();
                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            // Duplicates are ignored, so a subscriber receives each event once.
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

        public void Event(Message type, params object[] parameters)
        {
            for (var i = 0; i < Subscribers.Count; i++)
            {
                // Subscribers are called in the order they were added.
                Subscribers[i].Reaction(type, parameters);
            }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.ToBattle:
                    {
                        if (parameters.Get<string>(0).IsNullOrEmpty())
                        {
                            Event(Message.LoadLevelRequest);
                        }

                        break;
                    }
            }
        }

        public bool IsEmpty => false;

        public StaticType StaticType => StaticType.GameOrderLogic;

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        // Start is called before the first frame update
        void Start()
        {
            StaticType.UI.AddSubscriber(this);
            AddSubscriber(StaticType.SceneManager.Instance());
        }

        void OnDestroy()
        {
            // Only the UI subscription is undone; the scene manager stays in this object's own
            // list.
            StaticType.UI.RemoveSubscriber(this);
        }
    }
}
