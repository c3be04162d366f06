/*
 * Exposes a networked unit's player data by reading it from the attached ISync and
 * IUnitController. Both are looked up on first use and cached. Team, nickname and view id come
 * from sync, and ownership comes from the controller. The team setter gathers child ICustomizer
 * components as subscribers and sends them SetTeam with the new value. Reaction ignores all
 * messages.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class SimpleNetPlayer : MonoBehaviour, INetPlayer
    {
        #region VARIABLES
        IUnitController          controller;
        ISync                           sync;
        List<ISubscriber>       subscribers;
        #endregion
        #region INetPlayer
        /// <summary>
        /// The controller is cached on first use. If no controller is attached, the field stays
        /// null and IsMine has nothing to read.
        /// </summary>
        private IUnitController Controller
        {
            get
            {
                if (controller == null)
                {
                    controller = GetComponent<IUnitController>();
                }
                return controller;
            }
        }
        public bool IsMine { get { return Controller.IsMine; } }
        public bool IsLocal { get { return Sync.IsLocal; } }
        /// <summary>
        /// This reads the cached field rather than the Sync property, so it reports 0 until
        /// something has accessed Sync.
        /// </summary>
        public int PlayerID { get { return sync == null ? 0 : sync.ViewID; } }
        public int TeamID
        {
            get
            {
                // Team comes from sync; the setter only passes the value on to the unit's
                // customizer.
                return Sync.Team;
            }
            set
            {
                // Gathering runs before Event, so those children are already subscribed when
                // SetTeam is sent.
                this.AddSubscriberFromChildren<ICustomizer>(this);
                Event(Message.SetTeam, value);
            }
        }

        public int WeaponId => 0;

        public string NickName { get { return Sync.NickName; } }
        public Vector3 LookPoint { get { return Vector3.zero; } }

        public Transform Transform { get { return transform; } }
        public ISync Sync
        {
            get
            {
                if (sync == null)
                {
                    sync = GetComponent<ISync>();
                }
                return sync;
            }
        }
        #endregion
        #region IObject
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
        /// <summary>
        /// Null and duplicate entries are skipped.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if(subscriber == null)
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
            // The description does not include the object's name, and the setter discards the
            // value.
            get { return "[" + "StaticPattern" + "] "; }
            set { }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Destroy:
                    break;
                default:
                    break;
            }
        }

        public void SetStats(StatisticParameter parameter, float delta)
        {
            
        }
        #endregion

        //---------------------------------------------------------------------------//

    }
}
