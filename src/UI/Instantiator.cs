using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.UI
{
    /// <summary>
    /// Creates every prefab found at a Resources path under a parent and can destroy them all
    /// again, so a UI set can be swapped as a whole.
    /// </summary>
    public class Instantiator : MonoBehaviour, ISender
    {
        private List<GameObject> instances = new List<GameObject>();

        private List<ISubscriber> subscribers;

        /// <summary>
        /// The prefabs are created under parent at once; the returned component on parent keeps
        /// them.
        /// </summary>
        public static Instantiator Create(GameObject parent, string path)
        {
            Instantiator instantiator = parent.AddComponent<Instantiator>();
            instantiator.Load(path);
            return instantiator;
        }

        public string Description
        {
            get { return "[Instantiator] " + name; }
            set { name = value; }
        }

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

        private void Load(string path)
        {
            GameObject[] prefabs = Resources.LoadAll<GameObject>(path);
            if (prefabs == null || prefabs.Length == 0)
            {
                Debug.LogErrorFormat("{0}: nothing to create at '{1}'", Description, path);
                return;
            }

            for (int i = 0; i < prefabs.Length; i++)
            {
                instances.Add(Instantiate(prefabs[i], transform, false));
            }
        }

        /// <summary>
        /// Destroys the created objects and this component.
        /// </summary>
        public void DestroyAll()
        {
            for (int i = 0; i < instances.Count; i++)
            {
                if (instances[i] != null)
                {
                    Destroy(instances[i]);
                }
            }

            instances.Clear();
            Destroy(this);
        }
    }
}
