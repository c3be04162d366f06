using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The sync of a unit when the game runs on this client alone: every unit is local and gets
    /// its own view id; there are no remote changes to pass on to subscribers.
    /// </summary>
    public class SingleSync : MonoBehaviour, ISync
    {
        private static int lastViewId;

        [SerializeField] private int team;

        private int viewId;
        private List<ISubscriber> subscribers = new List<ISubscriber>();

        public bool IsLocal => true;

        public int ViewID
        {
            get
            {
                if (viewId == 0)
                {
                    viewId = ++lastViewId;
                }
                return viewId;
            }
        }

        public int Team => team;

        public string NickName => name;

        public string Description
        {
            get => "[SingleSync] " + name;
            set => name = value;
        }

        public List<ISubscriber> Subscribers => subscribers;

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null || subscribers.Contains(subscriber))
            {
                return;
            }
            subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(message, parameters);
            }
        }
    }
}
