using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace CyreLor.BOTS
{
    [System.Serializable]
    public class AI : IAI, ISender
    {
        [SerializeField]
        private AIStatus status;
        [SerializeField]
        private NavMeshAgent agent;
        [SerializeField]
        private AIAction action;
        [SerializeField]
        private float attackDistance = 10f;
        [SerializeField]
        private float minimalDistance = 3;
        [SerializeField]
        private PController owner;
        [SerializeField]
        private Clamper speed;
        [SerializeField]
        private PController pController;

        private INavigation navigation;
        private Vector3 point;
        protected bool findEnemy;
        private bool ownerIsNotNull;
        protected bool main;
        private bool neutral;
        private AIActionBase currentAction;
        protected AnimatorSystemBase animatorSystem;
        private Dictionary<AIStatus, AIBehaviour> aiBehaviour;
        private List<AIActionBase> actionsQueue;
        private AIBehaviour currentBehaviour;
        private bool enabled = true;
        private Vector3 dir = new Vector3();
        private Vector3 direction = new Vector3();
        private Vector3 wayPosition = new Vector3();
        private int index;
        private SettingsContainer settingsContainer;
        private List<Vector3> path;
        private Collider collider;
        private Clamper pathTimer = new Clamper(2f, 4f);
        private Vector3[] way = new Vector3[3];
        // Follow's own buffer: MoveToPoint replaces way with a new path, or null at its end.
        private Vector3[] followWay = new Vector3[3];
        protected Transform transform;
        private IAIDispacther aIDispacther;
        private PlayerCrowd player;
        private List<ISubscriber> subscribers;

        /// <summary>
        /// Start runs before the dispatcher is looked up, so the Owner setter must not be used from
        /// inside Start.
        /// </summary>
        public AI(GameObject gameObject)
        {
            GameObject = gameObject;            
            Start();
            aIDispacther = ExtensionsBase.Instance<IAIDispacther>(StaticType.AIDispatcher);
        }

        public ColliderInfo ColliderInfo { get; set; }
        public List<Vector3> Path { get => path; set => path = value; }
        public bool Enabled { get => enabled; set => enabled = value; }
        public GameObject GameObject { get; set; }
        public bool Neutral { get => neutral; set => neutral = value; }
        public Transform MainTarget { get; set; }
        public PController PController { get => pController; }
        public Collider Collider { get => collider; set => collider = value; }
        public int AgressionCount { get; set; }
        public bool Main { get => main; set => main = value; }
        public PController Owner
        {
            get => owner;
            set
            {
                // The dispatcher is told the old and new team before the field changes; -1 stands
                // for no owner on either side.
                aIDispacther.SetOwner(owner == null ? -1 : owner.Team, value == null ? -1 : value.Team, this);
                owner = value;
                // Any NavMeshAgent is destroyed on every owner change; the Agent getter adds and
                // configures a fresh one on next access.
                if (agent != null) GameObject.Destroy(agent);
                if (owner == null)
                {
                    pController.SetAxis(0, 0);
                }
                else
                {
                    // The transform is cached lazily here because the setter can run before Start
                    // has cached it.
                    if(transform == null) transform = GameObject.transform;
                    var position = transform.position;
                    // Snaps the bot to ground height when it gets an owner.
                    position.y = 0;
                    transform.position = position;
                }
                Neutral = owner == null;
                ownerIsNotNull = owner != null;
                // A neutral bot moves at a quarter of the minimum speed, e.g. min 4 gives 1.
                speed.current = Neutral ? speed.min / 4 : speed.min;

            }
        }

        public float AttackDistance
        {
            get => attackDistance;
            set
            {
                attackDistance = value;
                // Setting an attack distance from outside drops the minimal distance to 0.
                minimalDistance = 0;
            }
        }
        public int Team => 0;
        public NavMeshAgent Agent
        {
            get
            {
                if (agent == null)
                {
                    // Settings are applied only when the agent is created; later changes to
                    // speed.current do not reach an existing agent.
                    agent = GameObject.GetOrAdd<NavMeshAgent>();
                    agent.speed = speed.current;
                    agent.angularSpeed = 1000;
                    agent.acceleration = 30;
                    // Avoidance is off, so agents pass through each other and other obstacles are
                    // handled by the path.
                    agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
                }

                return agent;
            }
        }
        public PlayerCrowd Player
        {
            get
            {
                if (player == null)
                {
                    player = GameObject.GetComponentInParent<PlayerCrowd>();
                }

                return player;
            }
        }

        public T GetComponent<T>() where T : Component
        {
            return GameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return GameObject.GetComponentInChildren<T>();
        }

        public string Description
        {
            get => "[AI] ";
            set { }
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
            if (subscriber == null)
            {
                Debug.LogErrorFormat("Subscriber is null! {0}", Description);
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
            // Indexed loop over the live list, so a subscriber added during dispatch is also
            // called in this pass.
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }
        public void AddAction(AIStatus status, AIActionBase action)
        {
            if (action == null)
            {
                Debug.LogError($"Action is null for [{status}] action {action} to {GameObject.name}", GameObject);
                return;
            }

            if (aiBehaviour == null)
            {
                aiBehaviour = new Dictionary<AIStatus, AIBehaviour>();
            }

            // One AIBehaviour per status, created on first use; later actions for the same status
            // join it.
            AIBehaviour behaviour = null;

            if (!aiBehaviour.TryGetValue(status, out behaviour))
            {
                behaviour = new AIBehaviour(status);
                aiBehaviour.Add(status, behaviour);
            }

            behaviour.AddAction(action);
        }

        public virtual void EndAction(AIActionBase action)
        {

            // Assumes actionsQueue exists and a behaviour is registered for the current status;
            // otherwise this throws.
            actionsQueue.Remove(action);
            aiBehaviour[status].RemoveAction(action);

            if (action.ActionType == AIAction.Follow)
            {
                // A finished Follow is always replaced by a Search under Calmness; it hunts
                // enemies only when not neutral, the crowd has at least AgressionCount members and
                // findEnemy is set.
                AddAction(AIStatus.Calmness, ActionsFactory.CreateSearch(Neutral ? false : Player.Count >= AgressionCount && findEnemy, 0.01f, this));
            }
        }

        public Transform Transform => transform;

        public void Awake()
        {
        }

        public void Start()
        {
            navigation = ExtensionsBase.Instance<INavigation>(StaticType.Navigation);
            ColliderInfo = GetComponent<ColliderInfo>();
            Collider = GameObject.GetComponent<Collider>();
            settingsContainer = ColliderInfo.SettingsContainer;
            speed = settingsContainer.GetSetting(SettingName.Speed);
            speed.current = Neutral ? speed.min / 4 : speed.min;
            pController = ColliderInfo.PController;
            animatorSystem = pController?.AnimatorSystem;
            pathTimer.Reset();
            // Tab and Walk are sent as pressed once on start; subscribers added later never see
            // these events.
            Event(Message.Button, ButtonKey.Tab, ButtonMode.Down);
            Event(Message.Button, ButtonKey.Walk, ButtonMode.Down);
            transform = GameObject.transform;
        }

        private void SetCurrentBehavior(AIBehaviour behavior)
        {
            currentBehaviour = behavior;
            if (currentBehaviour == null) return;
            if (actionsQueue == null)
            {
                actionsQueue = new List<AIActionBase>();
            }

            // Only the priority action is queued when a behaviour is chosen.
            actionsQueue.Add(currentBehaviour.PriorityAction);
        }

        public virtual bool Search(bool enemy) { return false; }

        public List<Transform> Spawns { get ; set ; }

        public virtual void OnDestroy()
        {
        }

        private AIBehaviour GetBehaviour(AIStatus status)
        {
            if (aiBehaviour == null)
            {
                return null;
            }
            AIBehaviour behaviour = null;
            aiBehaviour.TryGetValue(status, out behaviour);
            return behaviour;
        }

        public void Init()
        {
        }

        public void Update()
        {
            if (!enabled) return;
            if (aiBehaviour == null) return;
            // Choosing a behaviour takes a whole frame; no action runs on that frame.
            if (currentBehaviour == null)
            {
                SetCurrentBehavior(GetBehaviour(status));
                return;
            }

            // A new action is taken only when the current one is missing or ended, and it is read
            // from the head of the queue without being removed; EndAction removes it.
            if (currentAction == null || currentAction.Ended)
            {
                if (actionsQueue.Count == 0)
                {
                    // An empty queue is refilled with the priority action and the frame ends, so
                    // the action starts next frame.
                    if (currentBehaviour.PriorityAction != null) actionsQueue.Add(currentBehaviour.PriorityAction);
                    return;
                }
                currentAction = actionsQueue[0];
                action = currentAction.ActionType;
            }

            currentAction.Process();
        }

        public void ClearActions()
        {
            if(actionsQueue != null) actionsQueue.Clear();
            if(currentBehaviour != null) currentBehaviour.ClearActions();
            currentAction = null;
        }

        public void OnDrawGizmosSelected()
        {
            if (path != null)
            {
                for (int i = 1; i < path.Count; i++)//Draws the path gizmo
                {
                    Gizmos.color = i == index ? Color.yellow : Color.cyan;
                    Gizmos.DrawLine(path[i], path[i - 1]);
                    Gizmos.DrawWireSphere(path[i], 0.125f);
                }
            }
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(point, 0.1f);

            if (transform != null)
            {
                Debug.DrawLine(transform.position, point, Color.yellow);
            }
        }

        /// <summary>
        /// The path is refreshed only when pathTimer runs out, so between refreshes the bot walks
        /// the last stored way.
        /// </summary>
        public bool MoveToPoint(Vector3 point, float stopDistance)
        {

            pathTimer.current -= Time.deltaTime;
            if (pathTimer.current < 0)
            {
                // The start is raised by 0.1 so it does not sit exactly on the ground surface. The
                // new way is walked from its first corner.
                way = ExtensionsBase.Instance<INavigation>(StaticType.Navigation).GetWay(transform.position + Vector3.up*0.1f, point, this);
                index = 0;
                pathTimer.Refresh();
            }
            if (way != null)
            {
                // Points inside stopDistance are skipped; after the last one way becomes null and
                // the bot heads for the given point.
                point = way[index];
                while (Vector3.Distance(point, transform.position) <= stopDistance)
                {
                    index++;
                    if (index >= way.Length)
                    {
                        way = null;
                        break;
                    }
                    point = way[index];
                }
            }
            
            AimintToPoint(point);

            var distance = Vector3.Distance(transform.position, point);
            var moveDirection = Vector3.zero;
            if (distance > stopDistance)
            {
                moveDirection = (point - transform.position).normalized;
                // The direction is made local because SetAxis takes input relative to the bot's
                // facing.
                moveDirection = transform.InverseTransformDirection(moveDirection);
            }
            pController.SetAxis(moveDirection.x, moveDirection.z);
            return distance <= stopDistance;
        }

        public bool Follow(Vector3 point)
        {
            this.point = point;
            var position = pController.position;
            dir.x = point.x - position.x;
            dir.z = point.z - position.z;
            var sqrMagniture = GetSqrMagniture(dir);
            // A non-main bot walks straight at the point and stops once within attackDistance.
            if (!main)
            {
                if (sqrMagniture > attackDistance * attackDistance)
                {
                    direction.x = dir.x;
                    direction.z = dir.z;
                }
                else
                {
                    direction.x = 0;
                    direction.z = 0;
                }


                // Over 40 units away a bot that has an owner is set neutral; between 20 and 40 its
                // collider is off, and under 20 it is on again.
                if (sqrMagniture > 40 * 40)
                {
                    if (ownerIsNotNull)
                    {
                        Owner.ColliderInfo.Player.SetNeutral(this);
                        return true;
                    }
                }
                else if (sqrMagniture > 20 * 20)
                {
                    if (collider.enabled)
                    {
                        collider.enabled = false;
                    }
                }
                else if (!collider.enabled)
                {
                    collider.enabled = true;
                }

            }
            else
            {
                // A main bot steers toward the second way point, the first after its own position;
                // with fewer than two points it goes straight.
                var count = navigation.GetWayNonAlloc(position, point, this, followWay);
                if (count < 2)
                {
                    direction.x = dir.x;
                    direction.z = dir.z;
                }
                else
                {
                    direction.x = followWay[1].x - position.x;
                    direction.z = followWay[1].z - position.z;
                }
            }

            var x = direction.x;
            var z = direction.z;
            // Zero direction is passed through as-is, since normalising it would divide by zero.
            if (x == 0 && z == 0)
            {
                pController.SetAxis(x, z);
            }
            else
            {
                var sqr = x * x + z * z;
                var m = Mathf.Sqrt(sqr);
                pController.SetAxis(x / m, z / m);
            }

            // A main bot reports arrival within 1.2 times attackDistance squared, about 1.095
            // times the distance: 10 gives 109.5 units squared.
            if (sqrMagniture < attackDistance * attackDistance * 1.2f && main)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Horizontal length only: y is ignored so height differences do not count.
        /// </summary>
        private float GetSqrMagniture(Vector3 vector)
        {
            var x = vector.x;
            var z = vector.z;

            return x * x + z * z;
        }

        public void AimintToPoint(Vector3 point)
        {
            // The ray is not normalised and carries the full offset to the point.
            var ray = new Ray(transform.position, point - transform.position);

            Event(Message.Aiming, ray, point);
        }
    }
}
