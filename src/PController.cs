/*
 * Moves and steers a unit from player input or an AI, and passes its state on to subscribers. When
 * the unit is controlled, SetSender subscribes it and all child weapons, inactive ones included,
 * to an input sender, and ResetSender removes the same set; Destroy, Respawn and Use messages
 * switch this on and off. Axis messages fill the axis vector, which CalculateMovement turns into a
 * camera-relative, speed-scaled movement that Move applies to the rigidbody. Update runs the AI
 * every fifth frame and, when findNear is set, asks the game manager for a target and sends
 * Message.Targetting when the target changes. Awake sets the cached Transform that Update reads.
 */
using CyreLor.INTERACTIVES;
using CyreLor.WEAPONS;
using System;
using System.Collections.Generic;
using CyreLor.BOTS;
using UnityEngine;

namespace CyreLor
{
    public class PController : MonoBehaviour, IUnitController, ISender, ISubscriber
    {
        [SerializeField]
        protected ControlType controlType;

        [SerializeField]
        protected SettingsContainer settingsContainer;

        [SerializeField]
        protected Rigidbody rigidbody;

        [SerializeField]
        private InteractiveBehavior interactive;

        [SerializeField]
        private bool findNear;

        /// <summary>
        /// Assigned through the AI property, which also sets aiIsNotNull; Update tests that bool
        /// instead of the reference.
        /// </summary>
        protected AI ai;

        private bool aiIsNotNull;

        [SerializeField]
        protected Vector3 movement;

        /// <summary>
        /// Copied from the transform at the start of each Update.
        /// </summary>
        public Vector3 position;


        [SerializeField]
        protected Vector3 axis = Vector3.zero;

        [SerializeField]
        protected Vector3 velocity = Vector3.zero;

        [SerializeField]
        protected AnimatorSystemBase animatorSystem;

        protected bool isMine;
        protected ColliderInfo colliderInfo;
        /// <summary>
        /// The input source feeding this unit. It is null when the unit is not controlled, and then
        /// ResetSender does nothing.
        /// </summary>
        private ISender sender;
        /// <summary>
        /// Last target returned by GetAngleTech; Targetting is sent only when this changes.
        /// </summary>
        private IUnitController target;
        private IMainCamera mainCamera;
        protected Clamper speed;
        private INetPlayer netPlayer;

        [SerializeField]
        private Vector3 zero = Vector3.zero;
        private List<ISubscriber> subscribers = new List<ISubscriber>();
        /// <summary>
        /// Hides Component.transform. It is set from base.transform in Awake and again in Start,
        /// and read by Update and the Aiming handler.
        /// </summary>
        protected Transform transform;

        /// <summary>
        /// Temporary storage for axis input while canStop is false, so zero input can be thrown
        /// away instead of written into axis.
        /// </summary>
        protected float axisX;
        protected float axisZ;
        /// <summary>
        /// When true, axis follows input, including zero. When false, the last nonzero input is
        /// kept, so the unit does not stop on its own.
        /// </summary>
        private bool canStop = true;


        public ColliderInfo ColliderInfo
        {
            get
            {
                if (colliderInfo == null)
                {
                    colliderInfo = GetComponent<ColliderInfo>();
                }

                return colliderInfo;
            }
        }

        /// <summary>
        /// If none is assigned, one is fetched or added on the Model object and linked back to this
        /// controller.
        /// </summary>
        public AnimatorSystemBase AnimatorSystem
        {
            get
            {
                if (animatorSystem == null)
                {
                    animatorSystem = Model.GetOrAdd<AnimatorSystemBase>();
                    animatorSystem.PController = this;
                }

                return animatorSystem;
            }
        }

        public virtual GameObject Model => gameObject;

        public IAI AI
        {
            get { return ai; }
            // Casts to the concrete AI class, so assigning any other IAI implementation throws an
            // InvalidCastException.
            set { ai = (AI) value; aiIsNotNull = ai != null; }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public Vector3 Movement => movement;

        public ISettingsContainer SettingsContainer
        {
            get
            {
                if (settingsContainer == null)
                {
                    settingsContainer = gameObject.GetOrAdd<SettingsContainer>();
                }
                return settingsContainer;
            }
        }

        public Rigidbody Rigidbody
        {
            get
            {
                if (rigidbody == null)
                {
                    rigidbody = gameObject.GetOrAdd<Rigidbody>();
                }
                return rigidbody;
            }
        }

        private IMainCamera MainCamera
        {
            get
            {
                if (mainCamera == null)
                {
                    mainCamera = StaticType.MainCamera.Instance<IMainCamera>();
                }
                return mainCamera;
            }
        }

        public INetPlayer NetPlayer
        {
            get
            {
                if (netPlayer == null)
                {
                    netPlayer = GetComponent<INetPlayer>();
                }

                return netPlayer;
            }
        }
        #region Implementation of ICharacter

        public virtual bool IsMine
        {
            get { return isMine; }
            set { isMine = value; }
        }

        /// <summary>
        /// Stored on the network player, so reading or writing it needs an INetPlayer on this
        /// object.
        /// </summary>
        public int Team
        {
            get { return NetPlayer.TeamID; }
            set { NetPlayer.TeamID = value; }
        }

        #endregion

        #region Implementation of ISender
        public List<ISubscriber> Subscribers => subscribers;

        /// <summary>
        /// Duplicates are skipped.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscribers.Contains(subscriber))
            {
                return;
            }

            subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber observer)
        {
            subscribers.Remove(observer);
        }

        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }
        #endregion

        #region Callbacks

        /// <summary>
        /// Subscribing to the interactive behavior lets its messages reach Reaction.
        /// </summary>
        protected virtual void Awake()
        {
            if (interactive != null)
            {
                interactive.AddSubscriber(this);
            }
            Transform = base.transform;
            if (AI != null)
            {
                AI.Awake();
            }
        }

        /// <summary>
        /// Reads the speed Clamper that CalculateMovement scales by. With no serialized rigidbody,
        /// Start returns early and skips both the owner's SetControlled(true) and the second
        /// Transform assignment.
        /// </summary>
        protected virtual void Start()
        {
            speed = SettingsContainer.GetSetting(SettingName.Speed);
            if (AI != null)
            {
                AI.Start();
            }
            // Every unit joins the game manager's units, which GetAngleTech searches.
            if (StaticType.GameManager.Exists())
            {
                StaticType.GameManager.Instance<IGameManager>().AddController(this);
            }
            if (rigidbody == null)
            {
                return;
            }

            if (IsMine)
            {
                SetControlled(true);
            }

            Transform = base.transform;
        }

        /// <summary>
        /// Releases the input sender and the weapon subscriptions, shuts the AI down, and removes
        /// the unit from the game manager's list.
        /// </summary>
        private void OnDestroy()
        {
            ResetSender();
            if (AI != null)
            {
                AI.OnDestroy();
                AI = null;
            }
            if (StaticType.GameManager.Exists())
            {
                StaticType.GameManager.Instance<IGameManager>().RemoveController(this);
            }
        }

        protected virtual void OnDrawGizmosSelected()
        {
            if (AI != null)
            {
                AI.OnDrawGizmosSelected();
            }
        }

        #endregion

        public virtual void Init(bool tank)
        {
        }

        /// <summary>
        /// true subscribes this unit to the input singleton and makes it the game manager's current
        /// unit. false only releases the sender and leaves the manager's current unit as it was.
        /// </summary>
        public void SetControlled(bool value)
        {
            if (value)
            {

                SetSender((ISender)StaticType.Input.Instance());

                if (StaticType.GameManager.Exists())
                {
                    StaticType.GameManager.Instance<IGameManager>().SetCurrent(this);
                }
            }
            else
            {
                ResetSender();
            }
        }

        /// <summary>
        /// Only active weapons are included here, unlike SetSender and ResetSender, which also
        /// cover inactive ones.
        /// </summary>
        public void AddSubscriberToWeapons(ISubscriber subscriber)
        {
            WeaponBehavior[] weaponBehaviors = GetComponentsInChildren<WeaponBehavior>();
            for (int i = 0; i < weaponBehaviors.Length; i++)
            {
                weaponBehaviors[i].AddSubscriberToWeapon(subscriber);
            }
        }

        /// <summary>
        /// Clears axis so the unit stops once it loses input, then removes this controller and
        /// every child weapon from the sender, and each weapon from the UI.
        /// </summary>
        public void ResetSender()
        {
            if (sender == null)
            {
                return;
            }

            axis = Vector3.zero;
            sender.RemoveSubscriber(this);
            WeaponBehavior[] weaponBehaviors = GetComponentsInChildren<WeaponBehavior>(true);
            for (int i = 0; i < weaponBehaviors.Length; i++)
            {
                sender.RemoveSubscriber(weaponBehaviors[i]);
                StaticType.UI.RemoveSubscriber(weaponBehaviors[i]);
            }

            sender = null;
        }

        /// <summary>
        /// Does not release a previous sender, so call ResetSender before switching to another
        /// source, or the old one keeps sending here.
        /// </summary>
        public void SetSender(ISender sender)
        {
            if (sender == null)
            {
                Debug.LogError(name + " sender is null!", this);
                return;
            }
            this.sender = sender;
            sender.AddSubscriber(this);
            // Includes inactive weapons so they get input when switched on; ResetSender removes
            // them the same way.
            var weaponBehaviors = GetComponentsInChildren<WeaponBehavior>(true);
            for (int i = 0; i < weaponBehaviors.Length; i++)
            {
                sender.AddSubscriber(weaponBehaviors[i]);
                StaticType.UI.AddSubscriber(weaponBehaviors[i]);
            }

            ColoredDebug.Log("[" + name + "] set sender: " + sender.Description, this, new[] { "yellow", "orange" }); 
        }




        public void SetPlayer(INetPlayer player)
        {
        }

        public string Description
        {
            get { return name; }
            set { name = value; }
        }

        public Transform Transform
        {
            get
            {
                return transform;
            }
            set
            {
                transform = value;
            }
        }

        public string Name => NetPlayer.NickName;

        public IWeaponSwitcher WeaponSwitcher { get; set; }

        public bool CanStop
        {
            get
            {
                return canStop;
            }
            set
            {
                canStop = value;
            }
        }

        /// <summary>
        /// Button input is read but has no effect here. The other cases set the axis, turn toward
        /// the aim point, or switch control on and off.
        /// </summary>
        public virtual void Reaction(Message type, params object[] parameters)
        {

            switch (type)
            {
                case Message.Button:
                    parameters.Get<ButtonKey>(0);
                    break;
                case Message.Axis:
                    Dictionary<int, float> dictionary = parameters.Get<Dictionary<int, float>>(0);
                    if (canStop)
                    {
                        // Keys 0 and 1 map to x and z. A missing key writes 0, because TryGetValue
                        // resets its out value.
                        dictionary.TryGetValue(0, out axis.x);
                        dictionary.TryGetValue(1, out axis.z);
                    }
                    else
                    {
                        dictionary.TryGetValue(0, out axisX);
                        dictionary.TryGetValue(1, out axisZ);
                        // Zero input is ignored here, so the unit keeps the last nonzero
                        // direction.
                        if (axisX != 0 || axisZ != 0)
                        {
                            axis.x = axisX;
                            axis.z = axisZ;
                        }
                    }

                    break;
                case Message.Aiming:


                    // y is zeroed so the unit only turns about the vertical axis. Each call moves
                    // the rotation 5 × deltaTime of the way toward the target, and the same
                    // parameters are then passed to subscribers.
                    Vector3 rotate = parameters.Get<Vector3>(0) - transform.position;
                    rotate.y = 0f;
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(rotate), 5.0f * Time.deltaTime);

                    Event(Message.Aiming, parameters);


                    break;
                case Message.Destroy:
                    SetControlled(false);
                    break;
                case Message.Respawn:
                    if (IsMine)
                    {
                        SetControlled(true);
                    }
                    break;
                case Message.Use:
                    // A PController argument takes control for this unit; any other value gives
                    // control up.
                    if (parameters.Get<PController>(0) != null)
                    {
                        SetControlled(true);
                    }
                    else
                    {
                        SetControlled(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets axis directly, without the canStop filter used for Axis messages.
        /// </summary>
        public void SetAxis(float x, float z)
        {
            
            axis.x = x;
            axis.z = z;
        }

        /// <summary>
        /// The owner's input is normalized and rotated by the camera's yaw, so diagonal input is no
        /// faster than straight input; other units use axis unchanged. For example, axis (1,0,1)
        /// with speed 4 and camera yaw 0 gives about (2.83, 0, 2.83).
        /// </summary>
        protected virtual void CalculateMovement()
        {
            if (axis.x == 0 && axis.z == 0)
            {
                movement = zero;
            }
            else
            {
                if (isMine)
                {
                    movement = Quaternion.Euler(0, MainCamera.Transform.eulerAngles.y, 0)*axis.normalized;
                }
                else
                {
                    movement = axis;
                }

                float speed = this.speed.current;
                movement.x*= speed;
                movement.z*= speed;
                movement.y = 0f;
            }
        }

        /// <summary>
        /// Applies movement × deltaTime as a velocity change, which ignores the rigidbody's mass.
        /// </summary>
        protected virtual void Move(float deltaTime)
        {
            CalculateMovement();
            Rigidbody.AddForce(movement*deltaTime, ForceMode.VelocityChange);
            CalculateVelocity();
        }

        protected virtual void CalculateVelocity()
        {
            velocity = movement;
        }

        protected virtual void Rotate(float deltaTime)
        {
        }

        protected virtual void Gravity(float deltaTime)
        {
        }

        /// <summary>
        /// The AI runs on frames 5, 10, 15 and so on of this component's own counter, not
        /// Time.frameCount.
        /// </summary>
        protected virtual void Update()
        {
            position = transform.position;
            if (aiIsNotNull)
            {
                frame++;
                if (frame%5 == 0)
                {
                    ai.Update();
                }
            }

            if (!findNear)
            {
                return;
            }

            if (!StaticType.GameManager.Exists())
            {
                return;
            }

            // This local shadows the field; comparing the two decides whether to send an event.
            IUnitController target = StaticType.GameManager.Instance<IGameManager>().GetAngleTech(this);
            if (this.target != target)
            {
                this.target = target;
                // Sends the target's Transform, or null when there is no target.
                Event(Message.Targetting, target == null ? null : target.Transform);
            }
        }

        /// <summary>
        /// Per-instance counter for the five-frame AI step; it starts at zero and only increases
        /// while an AI is set.
        /// </summary>
        private int frame;
    }
}
