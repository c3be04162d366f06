/*
 * Base for scene services that register themselves globally. Awake puts the instance in
 * StaticContainer under the slot named by the StaticType override. OnDestroy clears that slot, but
 * only if this instance still owns it, and leaves the UI service's subscribers. Messages go to a
 * lazily built subscriber list. The protected properties look up other services on first use and
 * cache them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Base for the global services that live on a GameObject. On Awake it registers itself in
    /// StaticContainer under its StaticType, on OnDestroy it leaves it; it sends messages to its
    /// subscribers and gives its subclasses short access to the other services and the profile.
    /// </summary>
    public class StaticBehaviour : MonoBehaviour, IStatic, ISender, ISubscriber
    {
        /// <summary>
        /// Left null until the Subscribers property first builds it, so code reads it only through
        /// that property.
        /// </summary>
        private List<ISubscriber> subscribers;

        /// <summary>
        /// Cached service references, each filled by its property on first read; a lookup that
        /// returns null is tried again on the next read.
        /// </summary>
        private IPayer payer;
        private IAnalitycs analitycs;
        private IUI ui;
        private IResourcesLoader resourcesLoader;
        private IRespawnController respawnController;

        public virtual string Description
        {
            get
            {
                // GetType gives the runtime subclass, so a Sounds component on an object named
                // Audio reads as "[Sounds] Audio".
                return "[" + GetType().Name + "] " + name;
            }
            set
            {
                name = value;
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

        public void AddSubscriber(ISubscriber subscriber)
        {
            // A null subscriber is logged and dropped, so Event never calls through a null entry.
            if (subscriber == null)
            {
                Debug.LogErrorFormat("Subscriber is null! {0}", Description);

                return;
            }

            // Duplicates are ignored, so each subscriber receives a message once however often it
            // subscribes.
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
            // Going through the property means sending before anyone has subscribed works on an
            // empty list.
            Subscribers.Event(message, parameters);
        }

        /// <summary>
        /// The base reacts to nothing. Subclasses call base.Reaction first and then switch on their
        /// own messages, as SingleConnector does.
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
                // Awake registers under this value, so a subclass that does not override it is
                // stored in the None slot.
                return StaticType.None;
            }
        }

        public void SaveInstance()
        {
            // Set overwrites, so when two services share a type, the one that woke last holds the
            // slot.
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

        /// <summary>
        /// Overrides must call base.Awake, as Sounds does, or the service is never registered.
        /// </summary>
        protected virtual void Awake()
        {
            SaveInstance();
        }

        protected virtual void OnDestroy()
        {
            DeleteInstance();
            // This unsubscribes from the UI service whether or not the instance subscribed there,
            // as SingleConnector does in Start.
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

        #region Services

        /// <summary>
        /// The ProfileCommon service, which is the payer of every price.
        /// </summary>
        protected IPayer Payer
        {
            get
            {
                if (payer == null)
                {
                    // The cached payer is the profile service, looked up under its own interface
                    // and kept as IPayer.
                    payer = Instance<IProfileCommon>(StaticType.ProfileCommon);
                }

                return payer;
            }
        }

        protected IAnalitycs Analitycs
        {
            get
            {
                if (analitycs == null)
                {
                    analitycs = Instance<IAnalitycs>(StaticType.Analitycs);
                }

                return analitycs;
            }
        }

        protected IUI UI
        {
            get
            {
                if (ui == null)
                {
                    ui = Instance<IUI>(StaticType.UI);
                }

                return ui;
            }
        }

        protected IResourcesLoader ResourcesLoader
        {
            get
            {
                if (resourcesLoader == null)
                {
                    resourcesLoader = Instance<IResourcesLoader>(StaticType.ResourcesLoader);
                }

                return resourcesLoader;
            }
        }

        protected IRespawnController RespawnController
        {
            get
            {
                if (respawnController == null)
                {
                    respawnController = Instance<IRespawnController>(StaticType.RespawnController);
                }

                return respawnController;
            }
        }

        /// <summary>
        /// These helpers pass straight to ExtensionsBase, so subclasses reach services and data
        /// without naming it.
        /// </summary>
        protected T Instance<T>(StaticType staticType) where T : IStatic
        {
            return ExtensionsBase.Instance<T>(staticType);
        }

        protected IStatic Instance(StaticType staticType)
        {
            return ExtensionsBase.Instance(staticType);
        }

        /// <summary>
        /// Subscribes this to the messages of the service of that type, when it exists.
        /// </summary>
        protected void AddSubscriber(StaticType staticType)
        {
            ExtensionsBase.AddSubscriber(staticType, this);
        }

        protected void RemoveSubscriber(StaticType staticType)
        {
            ExtensionsBase.RemoveSubscriber(staticType, this);
        }

        protected void AddSubscriber(StaticType staticType, ISubscriber subscriber)
        {
            ExtensionsBase.AddSubscriber(staticType, subscriber);
        }

        protected void RemoveSubscriber(StaticType staticType, ISubscriber subscriber)
        {
            ExtensionsBase.RemoveSubscriber(staticType, subscriber);
        }

        /// <summary>
        /// Hands a message to the service of that type, when it exists.
        /// </summary>
        protected void Reaction(StaticType staticType, Message message, params object[] parameters)
        {
            ExtensionsBase.Reaction(staticType, message, parameters);
        }

        protected T GetData<T>(ReferenceType type, string id) where T : Data
        {
            return ExtensionsBase.GetData<T>(type, id);
        }

        protected T GetDatas<T>(ReferenceType type) where T : DataCollection
        {
            return ExtensionsBase.GetDatas<T>(type);
        }

        protected double CurrentTime()
        {
            return ExtensionsBase.CurrentTime();
        }

        #endregion
    }
}
