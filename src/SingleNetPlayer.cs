/*
 * Supplies player data for an offline unit, keeping the values in local properties instead of a
 * sync component. Team 0 marks the local player's own unit. Every instance reports itself as
 * local, and Sync is always null. Start builds a default nickname from the team, so TeamID must be
 * assigned before Start for the name to match. Reaction ignores all messages.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class SingleNetPlayer : MonoBehaviour, INetPlayer
    {
        #region VARIABLES
        IUnitController controller;
        ISync sync;
        List<ISubscriber> subscribers;
        #endregion
        #region INetPlayer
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
        /// <summary>
        /// Ownership depends only on the team: team 0 is mine and any other team is not. For
        /// example, TeamID 2 gives IsMine false.
        /// </summary>
        public bool IsMine { get { return TeamID == 0; } }
        public bool IsLocal { get { return true; } }
        public int PlayerID { get; set; }
        public int TeamID { get; set; }
        public int WeaponId => 0;

        public string NickName { get; set; }

        public Vector3 LookPoint { get { return Vector3.zero; } }

        public Transform Transform { get { return transform; } }
        /// <summary>
        /// Callers that use Sync must handle null here.
        /// </summary>
        public ISync Sync
        {
            get
            {
                return null;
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
        /// Null and duplicate subscribers are ignored.
        /// </summary>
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

        void Start()
        {
            // This overwrites any NickName set before Start. Team 1 gives "Player 1".
            NickName = "Player " + TeamID;
        }
    }
}
