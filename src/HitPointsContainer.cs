/*
 * Routes hit-point changes through the network. Damage and Respawn only raise NetEvents on the
 * NetEventsDispatcher. This component subscribes to that dispatcher in Start and gets the events
 * back as NetMessageReceive messages in Reaction. Each received event is matched by view ID to a
 * HitPointsSystem in the dictionary, which systems fill through Register and empty through
 * UnRegister. Received events for unknown IDs are logged and dropped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class HitPointsContainer : StaticBehaviour, IHitPointsContainer
    {
        /// <summary>
        /// Keyed by HitPointsSystem.ViewID, so it holds at most one system per ID.
        /// </summary>
        Dictionary<int, HitPointsSystem> dictionary = new Dictionary<int, HitPointsSystem>();

        #region IStatic
        public override StaticType StaticType { get { return StaticType.HitPointsContainer; } }

        public override void Reaction(Message message, object[] parameters)
        {
            base.Reaction(message, parameters);
            if(message == Message.NetMessageReceive)
            {
                switch (parameters.Get<NetEvent>(0))
                {
                    case NetEvent.Damage:
                        Debug.LogError("Damage receive!" + parameters.ToStringDebug());
                        // The ints at indexes 0, 1 and 2 are the view ID, performer ID and
                        // collider type, in the order Damage passes them, and the single float is
                        // the damage.
                        DamageReceive(parameters.Get<int>(0), parameters.Get<float>(0), parameters.Get<int>(1), parameters.Get<int>(2));
                        break;
                    case NetEvent.Respawn:
                        Debug.LogError("Respawn receive!" + parameters.ToStringDebug());
                        RespawnReceive(parameters.Get<int>(0), parameters.Get<Vector3>(0), parameters.Get<Quaternion>(0));
                        break;
                    case NetEvent.PlayerDead:
                        Debug.LogError("PlayerDead receive!" + parameters.ToStringDebug());
                        // PlayerDead is only logged; nothing else here reacts to it.
                        break;
                }
            }
        }
        #endregion

        void Start()
        {
            StaticType.NetEventsDispatcher.AddSubscriber(this);
        }

        #region IHitPointsContainer
        public void Register(HitPointsSystem hpSystem)
        {
            // Overwrites any system already stored under the same ViewID.
            dictionary[hpSystem.ViewID] = hpSystem;
        }

        public void UnRegister(HitPointsSystem hpSystem)
        {
            HitPointsSystem current = null;
            // Removes the entry only if it is this very instance, so a stale system unregistering
            // late cannot drop a newer one registered under the same ID.
            if (dictionary.TryGetValue(hpSystem.ViewID, out current) && ReferenceEquals(current, hpSystem))
                dictionary.Remove(hpSystem.ViewID);
        }

        public void Damage(int viewId, float damage, int performerId, int colliderType)
        {
            // Applies nothing locally; the hit is applied in DamageReceive when the dispatcher
            // delivers the event to Reaction.
            StaticType.NetEventsDispatcher.Instance<INetEventsDispatcher>().RaiseEvent(NetEvent.Damage, viewId, damage, performerId, colliderType);
        }

        void DamageReceive(int viewId, float damage, int performerId, int colliderType)
        {
            HitPointsSystem hp = null;
            if(!dictionary.TryGetValue(viewId, out hp))
            {
                Debug.LogErrorFormat("Hp system '{0}' is not found", viewId);
                return;
            }
            // The argument order changes here to performer, collider type, damage.
            hp.DamageReceive(performerId, colliderType, damage);
        }

        public void Respawn(int viewId, Vector3 position, Quaternion rotation)
        {
            StaticType.NetEventsDispatcher.Instance<INetEventsDispatcher>().RaiseEvent(NetEvent.Respawn, viewId, position, rotation);
        }

        void RespawnReceive(int viewId, Vector3 position, Quaternion rotation)
        {
            HitPointsSystem hp = null;
            if (!dictionary.TryGetValue(viewId, out hp))
            {
                Debug.LogErrorFormat("Hp system '{0}' is not found", viewId);
                return;
            }
            hp.RespawnReceive(position, rotation);
        }
        #endregion
    }
}
