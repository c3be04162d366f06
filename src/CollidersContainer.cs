/*
 * Scene-persistent registry that maps each Unity Collider to the ICollider object owning it,
 * stored under the CollidersContainer static type from Awake until destruction. Owners call
 * AddCollidable with their colliders and RemoveCollidable to drop them, and other code resolves a
 * hit collider with GetCollider. It also keeps a subscriber list and forwards Event calls to each
 * subscriber in order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class CollidersContainer : MonoBehaviour, ICollidersContainer
    {
        public string Description
        {
            get => "[CollidersContainer] " + name;
            set => name = value;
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
            // Duplicate subscribers are ignored, so each receives an event once per Event call.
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
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(type, parameters);
            }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.BulletOff:
                    break;
            }
        }

        public bool IsEmpty => false;

        public StaticType StaticType => CyreLor.StaticType.CollidersContainer;

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        /// <summary>
        /// Removes each collider in turn; colliders that were never added are simply not found by
        /// Dictionary.Remove.
        /// </summary>
        public void RemoveCollidable(Collider[] colliders)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                RemoveCollidable(colliders[i]);
            }
        }

        public void RemoveCollidable(Collider collider)
        {
            // The map is created on the first AddCollidable, so removals before that do nothing
            // and lookups return null.
            if (collidableObjects == null)
            {
                return;
            }

            collidableObjects.Remove(collider);
        }

        /// <summary>
        /// Applies the single-collider overload to every element with the same owner.
        /// </summary>
        public void AddCollidable(Collider[] colliders, ICollider obj)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                AddCollidable(colliders[i], obj);
            }
        }

        public void AddCollidable(Collider collider, ICollider obj)
        {
            if (collidableObjects == null)
            {
                collidableObjects = new Dictionary<Collider, ICollider>();
            }

            // The first owner registered for a collider is kept and later ones are ignored, unlike
            // ColliderInfoContainer.Register, which replaces.
            if(collidableObjects.ContainsKey(collider))
            {
                return;
            }
            collidableObjects.Add(collider, obj);
        }

        Dictionary<Collider, ICollider> collidableObjects;

        public ICollider GetCollider(Collider collider)
        {
            if (collidableObjects == null)
            {
                return null;
            }

            ICollider info = null;
            collidableObjects.TryGetValue(collider, out info);
            return info;
        }

        void Awake()
        {
            // Keeps this object across scene loads before registering it, so the same registry
            // serves every scene.
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        private void OnDestroy()
        {
            DeleteInstance();
        }
    }
}
