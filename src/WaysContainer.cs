/*
 * Keeps the scene's patrol ways for AI lookup. Awake registers it in StaticContainer under
 * StaticType.Ways and keeps it across scene loads. Start subscribes to the scene manager and
 * collects every object tagged Way, and a LevelLoaded message or a switch to the Battle page
 * collects them again. GetRandom and GetByIndex serve callers such as AISettings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class WaysContainer : MonoBehaviour, IWays
    {
        [SerializeField] private Way[] ways;

        #region Sender
        /// <summary>
        /// Created lazily by the Subscribers getter; a null subscriber is logged and skipped, and a
        /// duplicate is ignored.
        /// </summary>
        private List<ISubscriber> subscribers;

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                { subscribers = new List<ISubscriber>(); }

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
            if (Subscribers.Contains(subscriber))
            { return; }

            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            { Subscribers[i].Reaction(message, parameters); }
        }
        #endregion

        public string Description { get => "[WaysContainer] " + name; set => name = value; }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.LevelLoaded:
                    FindAllWays();
                    break;

                case Message.SetPage:
                    Page page = parameters.Get<Page>(0);

                    if (page != Page.Battle)
                    { break; }

                    FindAllWays();
                    break;
            }
        }

        /// <summary>
        /// Always reports non-empty.
        /// </summary>
        public bool IsEmpty => false;

        public StaticType StaticType => StaticType.Ways;

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        private void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        /// <summary>
        /// Undoes Awake and Start: empties the static slot and leaves the scene manager's
        /// subscribers.
        /// </summary>
        private void OnDestroy()
        {
            DeleteInstance();
            StaticType.SceneManager.RemoveSubscriber(this);
        }
        private void Start()
        {
            StaticType.SceneManager.AddSubscriber(this);
            
            FindAllWays();
        }

        private void FindAllWays()
        {
            GameObject[] objects = GameObject.FindGameObjectsWithTag("Way");
            // Replaces the array on each call; indices follow the order FindGameObjectsWithTag
            // returns, so a stored wayIndex refers only to the current array.
            ways = new Way[objects.Length];
            for(int i = 0; i<ways.Length; i++)
            {
                ways[i] = objects[i].GetOrAdd<Way>();
            }
            
        }

        public Way GetRandom()
        {
            return ways.RandomElement();
        }

        public Way GetByIndex(int index)
        {
            // Out-of-range indices give null, which AISettings.SetWay(Way) skips.
            if (index < 0 || index >= ways.Length)
            { return null; }

            return ways[index];
        }
    }
}
