/*
 * Relays gameplay messages to animation subscribers and publishes movement and aiming data every
 * frame. That data comes from the last reported velocity and from the attached network player.
 * Start subscribes the handler to a hit point system on the same object, and SetPlayer subscribes
 * it to the network player it is given. Incoming messages are translated or forwarded, while
 * Movement messages only update the stored velocity that Update later publishes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor.NET
{
    public class AnimatorHandler : MonoBehaviour, IAnimatorHandler
    {
        private INetPlayer netPlayer;

        private List<ISubscriber> subscribers;
        #region ISubscriber
        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Destroy:
                    // The DestroyType argument tells subscribers that the animator is the part
                    // being destroyed.
                    Event(Message.Destroy, DestroyType.Animator);
                    break;

                case Message.Respawn:
                    Event(Message.Respawn);
                    break;

                case Message.WeaponUsed:
                    // Weapon codes 1 and 2 map to Melee and any other code maps to AssaultRifle;
                    // for example, a code of 3 is reported as AssaultRifle.
                    Event(Message.WeaponUsed, (parameters.Get<int>(0) == 1) || (parameters.Get<int>(0) == 2) ? WeaponClass.Melee : WeaponClass.AssaultRifle);
                    ColoredDebug.Log(name + " WeaponUsed: " + parameters.Get<int>(0), this, RichColor.Yellow);
                    break;

                case Message.AnimationRequest:
                    Event(message, parameters);
                    break;

                case Message.Movement:
                    // Only stores the velocity here; Update publishes it in scaled form on the
                    // next frame.
                    velocity = parameters.Get<Vector3>(0);
                    break;
            }
        }

        #endregion

        #region ISubscriber

        public string Description
        {
            get => "[AnimatorHandler] " + name;
            set
            {
                name = value;
            }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null) subscribers = new List<ISubscriber>();
                return subscribers;
            }
        }

        #endregion

        #region ISender
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (Subscribers.Contains(subscriber)) return;
            Subscribers.Add(subscriber);
        }
        public void RemoveSubscriber(ISubscriber observer)
        {
            Subscribers.Remove(observer);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }
        #endregion

        public void SetPlayer(INetPlayer netPlayer)
        {
            this.netPlayer = netPlayer;
            // Subscribing to the player routes its messages into Reaction, and the stored
            // reference is what enables Aiming events.
            netPlayer.AddSubscriber(this);
        }

        private Vector3 velocity = new Vector3();

        private void Update()
        {
            UpdateAnimator();
        }

        private void Start()
        {
            if(GetComponent<IHitPointsSystem>() != null)
            {
                GetComponent<IHitPointsSystem>().AddSubscriber(this);
            }
        }

        public void SetSender(ISender sender)
        {
        }

        protected virtual void UpdateAnimator()
        {
            var blendSpeed = 0.0f;
            // Below a speed of 0.1 the blend stays at zero. Above it, the blend is a third of the
            // speed capped at 0.6, so a speed of 1.5 gives 0.495 and a speed of 3 gives 0.6.
            if (velocity.magnitude > 0.1f)
            {
                blendSpeed = Mathf.Min(velocity.magnitude * 0.33f, 0.6f);
            }
            // The velocity is scaled by the same 0.33 factor used for the blend value.
            Event(Message.Movement, velocity * 0.33f, blendSpeed);
            if(netPlayer != null)
            {
                // Aiming is only sent once SetPlayer has supplied a player.
                Event(Message.Aiming, netPlayer.LookPoint);
            }
        }
    }

}
