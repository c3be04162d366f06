/*
 * Acts as a persistent hub that registers itself in StaticContainer under UnitsContainer on Awake
 * and survives scene loads. It listens to the UnitsLoader static. When a unit is instantiated, it
 * tells its own subscribers to chase that unit's transform and asks the UI static for the battle
 * page. OnDestroy clears both the registration and the subscription.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class UnitsContainer : MonoBehaviour, IUnitsContainer, IStatic
    {
        #region VARIABLES
        #endregion
        #region IStatic

        List<ISubscriber> subscribers;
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
            get { return "[" + "UnitsLoader" + "] " + this.name; }
            set { this.name = value; }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                
                // HeroChase goes to subscribers before the page request, so followers get the
                // target in the same call.
                case Message.UnitInstantiated:
                    Event(Message.HeroChase, parameters.Get<Transform>(0));
                    ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Battle);
                    break;

                case Message.SetPage:
                    break;
              
                default:
                    break; 
            }
        }
        /// <summary>
        /// Always reports non-empty.
        /// </summary>
        public bool IsEmpty { get { return false; } }
        public StaticType StaticType { get { return StaticType.UnitsContainer; } }

        public void SaveInstance()
        {
            // Registers this object, and DeleteInstance writes null to the same slot.
            StaticContainer.Set(this.StaticType, this);
        }
        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }

        #endregion

        //---------------------------------------------------------------------------//

        void Awake()
        {
            // DontDestroyOnLoad on the component keeps its root GameObject alive across scene
            // loads. Registering in Awake happens before the Start of objects loaded with it, so
            // they can find this instance there.
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        private void OnDestroy()
        {
            DeleteInstance();
            ExtensionsBase.RemoveSubscriber(StaticType.UnitsLoader, this);
        }

        void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.UnitsLoader, this);

        }
    }
}
