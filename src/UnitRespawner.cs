using UnityEngine;
using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// Respawns a unit at rest by resetting it and reactivating its object.
    /// </summary>
    public class UnitRespawner : MonoBehaviour, IRespawner
    {
        List<ISubscriber> subscribers;

        /// <summary>
        /// Requires an INetPlayer on the same object.
        /// </summary>
        public int Team { get { return GetComponent<INetPlayer>().TeamID; } }

        [SerializeField]
        Clamper respawnTime = new Clamper(3f, 3f, 3f);
        public float ObstructionSize => obstructionRadius;

        [SerializeField]
        float obstructionRadius = 2f;
        public Clamper RespawnTime => respawnTime;
        public Vector3 InitialPosition { get; set; }
        public Quaternion InitialRotation { get; set; }
        public string SpawnTag { get; set; }
        public Transform Transform { get { return transform; } }

        public string Description
        {
            get { return "[" + "UnitRespawner" + "] " + this.name; }
            set { this.name = value; }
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
        /// <summary>
        /// Unlike the other senders, a null subscriber is not rejected here.
        /// </summary>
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
        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(type, parameters);
            }
        }
        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Respawn:
                    Respawn();
                    break;
            }
        }

        void Start()
        {
            if(GetComponent<IHitPointsSystem>() != null)
            {
                AddSubscriber(GetComponent<IHitPointsSystem>());
            }
        }


        public virtual void PickSpawnPoint()
        {
           
            Respawn();
        }



        public virtual void Respawn()
        {
            Debug.LogWarningFormat(this, "{0} Respawn!",this.name);
            // Reactivates first, as an inactive object gets no messages, then calls Reset on
            // every component so they start fresh; listeners are told after that.
            gameObject.SetActive(true);
            SendMessage("Reset");
            Event(Message.Respawn, true);
        }
    }

}
