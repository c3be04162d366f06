/*
 * Tracks a networked unit's hit points, applies damage to it, and runs its death and respawn. Hits
 * arrive through Process, which hands them to a SimpleHPSystemProcessor created on first use.
 * Damage reports a hit to the shared hit-points container under this unit's ViewID and then
 * applies it locally through DamageReceive, which lowers the HP Clamper read from the
 * SettingsContainer and calls Die once the minimum is reached. Die sends Message.Destroy to the
 * subscribers wired up in Start, moves the object to another layer, and on the local instance
 * raises a network event and starts a seven-second respawn timer. RespawnComplete restores the
 * player layer and sends Message.Respawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CyreLor.WEAPONS;
using UnityEngine;
using Object = System.Object;

namespace CyreLor
{
    public class HitPointsSystem : MonoBehaviour, IHitPointsSystem, ISender, ISubscriber, ICollider, ITeam, IDamageHandler
    {
        [SerializeField]
        private Vector3 offsetBar = new Vector3(0, 2.3f, 0);

        [SerializeField]
        private SettingsContainer container;

        [SerializeField]
        private Collider[] colliders;

        /// <summary>
        /// Per-collider armor entries, filled by the editor Init from child collider names;
        /// Dependencies indexes them by collider and Start can rebuild colliders from them.
        /// </summary>
        [SerializeField]
        private ColliderDependence[] colliderDependences;
        /// <summary>
        /// Filled in Start from child components. It stays null before Start runs, which is why Die
        /// checks it before calling Send on each target.
        /// </summary>
        private IAimingTarget[] aimingTargets;

        [SerializeField]
        private int destroyEffect;

        [SerializeField]
        private bool changeLayerOnDestroy;

        /// <summary>
        /// Name of the layer that Die moves the whole object to; RespawnComplete later puts it back
        /// on LocalPlayer or RemotePlayer.
        /// </summary>
        [SerializeField]
        private string layerOnDestroy = "ParallelWorld";
        

        private INetPlayer player;
        private IHPSystemProcessor processor;
        private Clamper hitPoints;
        private Dictionary<Collider, ColliderDependence> dependencies;

        #region Properties

        private List<ISubscriber> subscribers = new List<ISubscriber>();

        public GameObject GameObject => gameObject;

        public INetPlayer Player
        {
            get
            {
                if (player == null)
                {
                    player = GetComponent<INetPlayer>();
                }

                return player;
            }
        }

        /// <summary>
        /// -1 when the player has no Sync, so the containers and the PlayerDead network event
        /// receive -1 for a unit with no sync component.
        /// </summary>
        public int ViewID => Player.Sync == null ? -1 : Player.Sync.ViewID;

        /// <summary>
        /// Built on first access from colliderDependences. If a collider is listed twice, its last
        /// entry wins, because the indexer overwrites instead of throwing.
        /// </summary>
        public Dictionary<Collider, ColliderDependence> Dependencies
        {
            get
            {
                if (dependencies == null)
                {
                    dependencies = new Dictionary<Collider, ColliderDependence>();
                    for (int i = 0; i < colliderDependences.Length; i++)
                    {
                        dependencies[colliderDependences[i].Collider] = colliderDependences[i];
                    }
                }

                return dependencies;
            }
        }

        /// <summary>
        /// Created and given this system on first use, so whichever of Process or RespawnReceive
        /// runs first does the setup.
        /// </summary>
        private IHPSystemProcessor Processor
        {
            get
            {
                if (processor == null)
                {
                    processor = new SimpleHPSystemProcessor();
                    processor.Init(this);
                }

                return processor;
            }
        }

        /// <summary>
        /// Read from the SettingsContainer on first access and then cached; container must already
        /// be assigned, for example by the editor Init.
        /// </summary>
        public Clamper HitPoints
        {
            get
            {
                if (hitPoints == null)
                {
                    hitPoints = container.GetSetting(SettingName.HP);
                }

                return hitPoints;
            }
        }

        

        public virtual string Name => name;
        public ITeam TeamController => this;

        /// <summary>
        /// Reads the player's TeamID every time; anything assigned is discarded.
        /// </summary>
        public int Team
        {
            get
            {
                return Player.TeamID;
            }
            set { }
        }

        public string Description
        {
            get { return name; }
            set { name = value;}
        }

        public void Reaction(Message type, params Object[] parameters) { }

        public List<ISubscriber> Subscribers => subscribers;

        /// <summary>
        /// A null subscriber is logged as a warning and dropped, and duplicates are skipped.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                Debug.LogWarningFormat(this, "Subscriber is null! {0}", name);
                return;
            }
            if (subscribers.Contains(subscriber))
            {
                return;
            }

            subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            subscribers.Remove(subscriber);
        }

        /// <summary>
        /// Calls subscribers in registration order, one after another, before returning.
        /// </summary>
        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }

        #endregion

        /// <summary>
        /// The impact point is accepted here but not passed on; only the performer, collider,
        /// settings and team reach the processor.
        /// </summary>
        public void Process(int performerId, Collider collider, Settings parameters, Vector3 point, int team)
        {
            Debug.Log("[" + name + "] Process: " + parameters.ToString(), this);
            Processor.Process(performerId, collider, parameters, team);
        }

        /// <summary>
        /// Returns true only for the hit that brings HP to the minimum. A hit on a unit already at
        /// the minimum is rejected with false and changes nothing. Damage is subtracted straight
        /// from current, with no clamping in this method.
        /// </summary>
        public bool DamageReceive(int performerId, int colliderType, float damage)
        {
            Debug.LogWarningFormat("{0} Damage: {1}; Performer: {2}; Collider: {3}", name, damage, performerId, (ColliderType)colliderType);

            if (HitPoints.Minimum)
            {
                Debug.LogErrorFormat("{0} Damage: {1}; Performer: {2}; Collider: {3}! Hit Points MINIMUM! Respawn, please!", name, damage, performerId, (ColliderType)colliderType);
                return false;
            }

            HitPoints.current -= damage;

            // Only the owning client's UI receives the HP update.
            if (Player.IsMine)
            {
                StaticType.UI.Reaction(Message.ParameterChanged, SettingName.HP, HitPoints.current, HitPoints.Max);
            }

            // Checked again after the subtraction, so Die runs on the hit that reaches the minimum
            // and not on any later hit.
            if (HitPoints.Minimum)
            {
                Die(performerId, colliderType);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The container is told about the hit before it is applied locally, so it hears about it
        /// even when DamageReceive returns false.
        /// </summary>
        public bool Damage(int performerId, int colliderType, float damage)
        {
            StaticType.HitPointsContainer.Instance<IHitPointsContainer>().Damage(ViewID, damage, performerId, colliderType);

            return DamageReceive(performerId, colliderType, damage);
        }

        public void Die(int performerId, int colliderType)
        {
             Debug.LogWarningFormat("{0} Die: Performer: {1}; Collider: {2}", name, performerId, (ColliderType)colliderType);

             // Subscribers get the team, ViewID, killer id, a headshot flag (true when the
             // collider type is Head) and DestroyType.HPSystem, before the layer change and the
             // death UI.
             Event(Message.Destroy, Team, ViewID, performerId, colliderType == (int)ColliderType.Head, DestroyType.HPSystem);
             if (!layerOnDestroy.IsNullOrEmpty())
             {
                 gameObject.SetLayer(LayerMask.NameToLayer(layerOnDestroy));
             }
            

            if (Player.IsMine)
            {
                StaticType.UI.Reaction(Message.Result, ResultContext.PlayerDead, true);
            }

            // IsLocal, not IsMine, decides who sends PlayerDead and runs the timer, so only that
            // instance schedules the respawn that Respawn then sends through the container.
            if (Player.IsLocal)
            {
                StaticType.NetEventsDispatcher.Instance<INetEventsDispatcher>().RaiseEventAll(NetEvent.PlayerDead, ViewID, performerId);
                StartCoroutine(RespawnCoroutine());
            }

            if (aimingTargets != null)
            {
                foreach (IAimingTarget item in aimingTargets)
                {
                    item.Send();
                }
            }
        }

        /// <summary>
        /// Moves the unit and resets the processor without telling the container; Respawn calls
        /// this locally and then passes the same pose to the container.
        /// </summary>
        public void RespawnReceive(Vector3 position, Quaternion rotation)
        {
            transform.position = position;
            transform.rotation = rotation;
            Processor.Respawn();
        }

        /// <summary>
        /// Puts back the player-specific layer that Die replaced. For the owner it refreshes the HP
        /// display and clears the death result. Then it tells subscribers the unit is back.
        /// </summary>
        public void RespawnComplete()
        {
            gameObject.SetLayer(Player.IsMine ? LayerMask.NameToLayer("LocalPlayer") : LayerMask.NameToLayer("RemotePlayer"));

            if (Player.IsMine)
            {
                StaticType.UI.Reaction(Message.ParameterChanged, SettingName.HP, HitPoints.current, HitPoints.Max);
                StaticType.UI.Reaction(Message.Result, false);
            }
            
            Event(Message.Respawn);
        }


        #region Coroutine



        private void Respawn(Transform point)
        {
            RespawnReceive(point.position, point.rotation);

            StaticType.HitPointsContainer.Instance<IHitPointsContainer>().Respawn(ViewID, point.position, point.rotation);
        }
        /// <summary>
        /// Waits a fixed seven seconds, then asks the respawn controller for a point for this team
        /// and respawns there.
        /// </summary>
        private IEnumerator RespawnCoroutine()
        {
            yield return new WaitForSeconds(7f);
            Respawn(StaticType.RespawnController.Instance<IRespawnController>().GetPoint(Team, 2f));
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Global listeners are added first (statistics, master, battle rank, and the main camera
        /// for the owner only), then child components that implement the listed interfaces. This
        /// sets the order in which Event reaches them.
        /// </summary>
        void Start()
        {
            AddSubscriber(StaticType.Statistics.Instance());
            AddSubscriber(StaticType.Master.Instance());
            AddSubscriber(StaticType.BattleRankSystem.Instance());
            if (Player.IsMine)
            {
                AddSubscriber(StaticType.MainCamera.Instance());
            }

            this.AddSubscriberFromChildren<IAnimatorHandler>(this);
            this.AddSubscriberFromChildren<ISoundSettings>(this);
            this.AddSubscriberFromChildren<IHitHandler>(this);
            this.AddSubscriberFromChildren<IUnitController>(this);
            this.AddSubscriberFromChildren<IRespawner>(this);

            // When no colliders were assigned, the array is rebuilt from colliderDependences, so
            // collision registration here and removal in OnDestroy use the same set.
            if (colliders == null || colliders.Length == 0)
            {
                colliders = new Collider[colliderDependences.Length];
                for (int i = 0; i < colliderDependences.Length; i++)
                {
                    colliders[i] = colliderDependences[i].Collider;
                }
            }

            // Registers the colliders with this component as their handler, and the unit with the
            // hit-points container; OnDestroy undoes both.
            StaticType.CollidersContainer.Instance<ICollidersContainer>().AddCollidable(colliders, this);
            StaticType.HitPointsContainer.Instance<IHitPointsContainer>().Register(this);

            if (GetComponent<AnimatorSystemBase>() != null)
            {
                AddSubscriber(GetComponent<AnimatorSystemBase>());
            }

            aimingTargets = GetComponentsInChildren<IAimingTarget>();
        }

        /// <summary>
        /// Each singleton is checked with Exists first, so no call is made on a container that is
        /// already gone during teardown.
        /// </summary>
        private void OnDestroy()
        {
            if (StaticType.Master.Exists())
            {
                StaticType.Master.RemoveSubscriber(this);
                StaticType.Master.Instance<IMaster>().RemoveHPSystem(this);
            }
            if (StaticType.CollidersContainer.Exists())
            {
                StaticType.CollidersContainer.Instance<ICollidersContainer>().RemoveCollidable(colliders);
            }
            if (StaticType.HitPointsContainer.Exists())
            {
                StaticType.HitPointsContainer.Instance<IHitPointsContainer>().UnRegister(this);
            }
        }

        #endregion

        #region EditorMethods

        /// <summary>
        /// Editor helper that collects active child colliders, gives each an armor value by its
        /// name, and picks up the SettingsContainer. A name not in the switch keeps armor 1. For
        /// example, a child named Rear gets 2, Left or Right gets 1.5, and Head gets 10.
        /// </summary>
        public void Init()
        {

            colliders = GetComponentsInChildren<Collider>(false);
            colliderDependences = new ColliderDependence[colliders.Length];
            for (int i = 0; i < colliders.Length; i++)
            {
                string currentCollider = colliders[i].name;
                float armor = 1f;
                switch (currentCollider)
                {
                    case "Head":
                        armor = 10f;
                        break;
                    case "Hand":
                        armor = 0.5f;
                        break;
                    case "Foot":
                        armor = 0.5f;
                        break;
                    case "Front":
                        armor = 1f;
                        break;
                    case "Rear":
                        armor = 2f;
                        break;
                    case "Left":
                    case "Right":
                        armor = 1.5f;
                        break;
                }

                colliderDependences[i] = new ColliderDependence(currentCollider, colliders[i], armor);

            }

            container = GetComponent<SettingsContainer>();
        }

        #endregion

    }
}
