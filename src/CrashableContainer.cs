/*
 * Scene-persistent registry of destructible objects keyed by integer Id, routing destruction
 * through the net events dispatcher. DestroyRequest only checks the id and broadcasts
 * DestroyObjectRequest to subscribers; the object dies later, when a DestroyObjectReceive message
 * with that id reaches Reaction and DestroyReceive calls Death. Start links both ways with
 * NetEventsDispatcher: the dispatcher becomes a subscriber here and this container subscribes to
 * it. Loading a hangar map empties the registry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class CrashableContainer : MonoBehaviour, ICrashableContainer
    {
        Dictionary<int, ICrashable> objects;
        /// <summary>
        /// Created on first access, so every method can use it without a null check.
        /// </summary>
        Dictionary<int, ICrashable> Objects
        {
            get
            {
                if (objects == null)
                {
                    objects = new Dictionary<int, ICrashable>();
                }
                return objects;
            }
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

        List<ISubscriber> subscribers;
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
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

        public string Description
        {
            get => "[CrashableContainer] " + name;
            set => name = value;
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.LevelLoaded:
                    var mapEntity = parameters.Get<IMapEntity>(0);
                    // Only hangar maps clear the registry; other map types keep the entries, and a
                    // missing map entity clears nothing.
                    if (mapEntity != null && mapEntity.MapType == MapType.Hangar)
                    {
                        Objects.Clear();
                    }

                    break;
                case Message.DestroyObjectReceive:
                    DestroyReceive(parameters.Get<int>(0));
                    break;
            }
        }

        public bool IsEmpty => false;

        public StaticType StaticType => CyreLor.StaticType.CrashableContainer;

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        private void OnDestroy()
        {
            DeleteInstance();
        }

        void Start()
        {
            // If the dispatcher lookup yields null, AddSubscriber's null check drops it.
            AddSubscriber(ExtensionsBase.Instance(StaticType.NetEventsDispatcher));
            ExtensionsBase.AddSubscriber(StaticType.NetEventsDispatcher, this);
        }

        public void AddCrashableObject(ICrashable obj)
        {
            // An id of -1 is rejected with an error instead of being stored; any other id replaces
            // an object already stored under it.
            if(obj.Id == -1)
            {
                Debug.LogErrorFormat(this, "Crashable object '{0}' has '-1' id!!! Recalculate id!", obj.Name);
                return;
            }

            Objects[obj.Id] = obj;
        }

        public bool DestroyRequest(int id)
        {
            ICrashable obj = null;
            // An unknown id is logged and reported as false with no event sent.
            if(!Objects.TryGetValue(id, out obj))
            {
                Debug.LogWarningFormat(this, "Crashable Container does not contain crashable object id '{0}'", id);
                return false;
            }
            else
            {
                Debug.LogFormat(this, "Crashable Container contains crashable object id '{0}'", id);
            }

            // Returning true means the request was broadcast, not that the object was destroyed.
            Event(Message.DestroyObjectRequest, id);

            return true;
        }

        public void DestroyReceive(int id)
        {
            ICrashable obj = null;
            // Unknown ids, for instance after a hangar load cleared the registry, are logged and
            // ignored.
            if (!Objects.TryGetValue(id, out obj))
            {
                Debug.LogWarningFormat(this, "Crashable Container does not contain crashable object id '{0}'", id);
                return;
            }

            obj.Death();
        }
    }
}
