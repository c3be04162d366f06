/*
 * Tracks every registered interactive and each frame highlights the one nearest the controlling
 * player's transform, within interactiveDistance. Input Button messages trigger Use on that
 * current interactive. Reactors get sequential ids and are triggered by UsedReactor messages that
 * carry an id and a player id. The container registers itself as a static instance in Awake. In
 * Start it subscribes to the Input, GameManager and Master services and adds Master as its own
 * subscriber, so UsedReactor and SetCurrentInteract events reach Master.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.INTERACTIVES
{
    public class InteractiveContainer : MonoBehaviour, IInteractiveContainer
    {
        #region Private fields

        /// <summary>
        /// Maximum distance, in world units, at which the nearest interactive can become current;
        /// the comparison is strict, so exactly 4 still qualifies.
        /// </summary>
        [SerializeField] private float interactiveDistance = 4f;
        private List<IInteractiveBehaviour> Interactives => interactives ?? (interactives = new List<IInteractiveBehaviour>());
        private List<IInteractiveBehaviour> interactives;

        private Dictionary<int, IInteractiveReactor> reactors;

        private Transform controller;

        /// <summary>
        /// The highlighted interactive, changed only through SetNewHighlighted.
        /// </summary>
        private IInteractiveBehaviour current;
        private bool lockCurrent;

        /// <summary>
        /// While locked, Update stops re-selecting, so the current interactive stays highlighted
        /// even if the player moves away.
        /// </summary>
        public void LockCurrent(bool value)
        {
            lockCurrent = value;
        }
        /// <summary>
        /// Last reactor id handed out; it starts at -1, so the first reactor gets 0, the next 1,
        /// and so on.
        /// </summary>
        private int lastInteractiveId = -1;
        #endregion


        #region ISender

        private List<ISubscriber> subscribers;

        public List<ISubscriber> Subscribers
        {
            get { return subscribers ?? (subscribers = new List<ISubscriber>()); }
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
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        #endregion


        #region IStatic

        public bool IsEmpty
        {
            get { return false; }
        }

        public StaticType StaticType
        {
            get
            {
                return StaticType.InteractiveContainer;
            }
        }

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }
        
        public string Description
        {
            get
            {
                return "[InteractiveContainer] " + name;
            }
            set
            {
                name = value;
            }
        }
        #endregion

        public virtual void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                // Choose supplies a new controller transform; a null one is ignored by
                // SetController.
                case Message.Choose:
                    SetController(parameters.Get<Transform>(0));
                    break;
                // The Use key uses the current interactive on behalf of the controller's player.
                case Message.Button: 
                    // All three must hold: a current interactive, ButtonKey.Use and
                    // ButtonMode.Down; the player id is read from the INetPlayer on the
                    // controller.
                    if (current != null && parameters.Get<ButtonKey>(0) == ButtonKey.Use && parameters.Get<ButtonMode>(0) == ButtonMode.Down)
                    {
                        current.Use(controller.GetComponent<INetPlayer>().PlayerID);
                    }
                    break;
                case Message.UsedReactor:
                    IInteractiveReactor reactor = null;
                    // Unknown ids are ignored; the second parameter is the player id passed to the
                    // reactor.
                    if (reactors.TryGetValue(parameters.Get<int>(0), out reactor))
                    {
                        reactor.Use(parameters.Get<int>(1));
                    }
                    break;
            }
        }

        #region Unity callbacks

        private void Awake()
        {
            // Survives scene loads; SaveInstance stores it under StaticType.InteractiveContainer,
            // and DeleteInstance in OnDestroy clears that slot.
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        private void OnDestroy()
        {
            DeleteInstance();
            StaticContainer.Get(StaticType.UI).RemoveSubscriber(this);
        }

        private void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.Input, this);
            ExtensionsBase.AddSubscriber(StaticType.GameManager, this);
            ExtensionsBase.AddSubscriber(StaticType.Master, this);
            // A null CurrentTransform leaves controller unset, and Update does nothing until a
            // Choose message supplies one.
            SetController(ExtensionsBase.Instance<IGameManager>(StaticType.GameManager).CurrentTransform);
            AddSubscriber(ExtensionsBase.Instance(StaticType.Master));
        }

        #endregion

        /// <summary>
        /// Only broadcasts the request to subscribers, which include Master; a reactor is actually
        /// used only when a UsedReactor message reaches Reaction.
        /// </summary>
        public void UsedReactor(int id, int playerId)
        {
            Event(Message.UsedReactor, id, playerId);
        }

        private void SetController(Transform controller)
        {
            if (controller == null)
            {
                return;
            }

            this.controller = controller;
        }

        public void RemoveInteractive(IInteractiveBehaviour interactive)
        {
            // Dropping the current interactive first unhighlights it and announces an empty
            // selection, so nothing removed stays current.
            if (interactive == current)
            {
                SetNewHighlighted(null);
            }
            // List.Remove takes out only the first matching entry.
            Interactives.Remove(interactive);
            Debug.LogFormat(this, "Remove interactive: [{0}] now: [{1}]", (interactive == null ? "NULL" : interactive.Name).FormatString("color:green"), Interactives.Count.ToString().FormatString("color:white"));
        }

        public void RemoveReactor(IInteractiveReactor reactor)
        {
            reactors.Remove(reactor.ID);
        }

        public void AddReactor(IInteractiveReactor reactor)
        {
            if (reactors == null)
            {
                reactors = new Dictionary<int, IInteractiveReactor>();
            }

            // The container assigns ids and overwrites any ID the reactor already had; ids are not
            // reused after RemoveReactor.
            lastInteractiveId++;
            reactor.ID = lastInteractiveId;
            if (reactors.ContainsKey(reactor.ID))
            {
                Debug.LogError("Reactors already contains: " + reactor.ID + "; " + reactor.Name);
                return;
            }
            reactors.Add(reactor.ID, reactor);
        }

        public void AddInteractive(IInteractiveBehaviour interactive)
        {
            // No duplicate check: registering the same object twice lists it twice.
            Interactives.Add(interactive);
            Debug.LogFormat(this, "Add interactive: [{0}] now: [{1}]", (interactive == null ? "NULL" : interactive.Name).FormatString("color:green"), Interactives.Count.ToString().FormatString("color:white"));
        }

        private void Update()
        {
            if (lockCurrent)
            {
                return;
            }

            if (controller == null)
            {
                return;
            }

            // Runs every frame, so the selection follows the controller as it moves.
            IInteractiveBehaviour newIb = GetNear(controller.position);

            SetNewHighlighted(newIb);
        }

        private void SetNewHighlighted(IInteractiveBehaviour ib)
        {
            // An unchanged selection makes no highlight calls and raises no event.
            if (ib == current)
            {
                return;
            }
            
            Debug.LogFormat(this, "Set New: [{0}] was: [{1}]", (ib == null ? "NULL" : ib.Name).FormatString("color:green"), (current == null ? "NULL" : current.Name).FormatString("color:yellow"));
            
            if (current != null)
            {
                current.SetHighlighted(false);
            }

            current = ib;

            // Subscribers receive the new transform, or no parameters when the selection is
            // cleared.
            if (current != null)
            {
                current.SetHighlighted(true);
                Event(Message.SetCurrentInteract, current.Transform);
            }
            else
            {
                Event(Message.SetCurrentInteract);
            }
        }

        /// <summary>
        /// Linear scan for the smallest distance; ties keep the earlier entry. Example with
        /// interactiveDistance 4: distances 5, 3 and 6 give the second entry, while distances 5 and
        /// 4.5 give null because the minimum 4.5 exceeds 4. An empty list also gives null.
        /// </summary>
        private IInteractiveBehaviour GetNear(Vector3 point)
        {
            if (Interactives == null || Interactives.Count == 0)
            {
                return null;
            }
            IInteractiveBehaviour near = Interactives[0];
            float minD = Vector3.Distance(point, Interactives[0].Transform.position);

            for (int i = 1; i < Interactives.Count; i++)
            {
                float newD = Vector3.Distance(point, Interactives[i].Transform.position);
                if (newD < minD)
                {
                    minD = newD;
                    near = Interactives[i];
                }
            }

            if (minD > interactiveDistance)
            {
                return null;
            }

            return near;
        }
    }

}
