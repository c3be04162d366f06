using System;
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// Character controller: moves at a speed picked by the Idle, Walk, Run or Sprint state, facing
    /// the aim direction.
    /// </summary>
    public class SimpleController : MonoBehaviour, IUnitController
    {
        #region VARIABLES
        SettingsContainer    settingsContainer;
        Rigidbody            rigidbody;
        IMainCamera          mainCamera;
        IAnimatorHandler     animationHandler;

        Quaternion     requiredRotation;
        float          speed;
        /// <summary>
        /// Holds the state to return to when a sprint ends.
        /// </summary>
        SpeedState     lastState = SpeedState.Run;
        [SerializeField]
        SpeedState     currentState;

        bool sprinted;
        [SerializeField]
        bool           isMine;

       List<ISubscriber> subscribers;
        #endregion
        #region IController
        public IAI AI { get; set; }
        public bool IsMine
        {
            get { return isMine; }
            set
            {
                isMine = value;
                // An owned unit becomes the game's current unit; any other one is driven by its
                // sync component instead.
                if (isMine)
                {
                    ExtensionsBase.Instance<IGameManager>(StaticType.GameManager).SetCurrent(this);
                }
                else
                {
                    if(GetComponent<ISync>() != null)
                    {
                        GetComponent<ISync>().AddSubscriber(this);
                    }
                }
            }
        }
        public bool Enabled { get { return enabled; } set { enabled = value; } }
        public bool AIEnabled { get; set; }

        [SerializeField]
        Vector3 axis = new Vector3();
        [SerializeField]
        float gravityForce = 250f;

        public void SetAxis(float x, float z)
        {
        }
        SpeedState CurrentState
        {
            get
            {
                return currentState;
            }
            set
            {
                // Assigning the same state is a no-op, so no duplicate SpeedChanged event is sent.
                if (currentState == value)
                {
                    return;
                }
                currentState = value;
                // Speed is recomputed first, so subscribers hear the new state's speed.
                Speed = GetSpeed();
                Event(Message.SpeedChanged, CurrentState, Speed);
            }
        }
        public int Team { get; set; }
        float Speed
        {
            get
            {
                return speed;
            }
            set
            {
                speed = value;
            }
        }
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
        float GetSpeed()
        {
            switch (CurrentState)
            {
                case SpeedState.Idle:
                    return 0;
                case SpeedState.Run:
                    return settingsContainer.GetSetting(SettingName.Speed).current;
                case SpeedState.Walk:
                    // Walk uses the Speed setting's min, Run its current value and Sprint its Max.
                    return settingsContainer.GetSetting(SettingName.Speed).min;
                case SpeedState.Sprint:
                    return settingsContainer.GetSetting(SettingName.Speed).Max;
                default:
                    return 0;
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
            get { return "[" + "SimpleController" + "] " + this.name; }
            set { this.name = value; }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Destroy:
                    enabled = false;
                    break;
                case Message.Aiming:
                    Ray ray = parameters.Get<Ray>(0);
                    Vector3 vector = ray.direction;
                    // The aim ray is flattened so the body turns only around the vertical axis; a
                    // straight-down ray leaves the rotation unchanged.
                    vector.y = 0;
                    if (vector != Vector3.zero)
                    {
                        requiredRotation = Quaternion.LookRotation(vector);
                    }
                    break;
                case Message.Axis:
                    // Axis and button messages are passed on to subscribers such as the animator
                    // before local handling.
                    Event(message, parameters);
                    switch (parameters.Get<Axis>(0))
                    {
                        case Axis.Horizontal:
                            axis.x = parameters.Get<float>(0);break;
                        case Axis.Vertical:
                            axis.z = parameters.Get<float>(0);
                            // Forward input below 0.1 ends a sprint, and stronger forward input
                            // resumes one while the sprint button is held.
                            if (axis.z < 0.1f)
                            {
                                if (CurrentState == SpeedState.Sprint)
                                {
                                    CurrentState = lastState;
                                }
                            }
                            else
                            {
                                if (sprinted)
                                {
                                    CurrentState = SpeedState.Sprint;
                                }
                            }
                            break;
                        default: break;
                    }
                    break;
                case Message.Button:
                    Event(message, parameters);
                    switch (parameters.Get<ButtonKey>(0))
                    {
                        case ButtonKey.Sprint:
                            switch (parameters.Get<ButtonMode>(0))
                            {
                                case ButtonMode.Down:

                                    sprinted = true;
                                    // The state before sprinting is stored so that releasing the
                                    // button restores it.
                                    lastState = CurrentState;
                                    if(axis.z > 0.1f)
                                    {
                                        CurrentState = SpeedState.Sprint;
                                    }

                                    break;
                                case ButtonMode.Up:

                                    sprinted = false;
                                    CurrentState = lastState;
                                    
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case ButtonKey.Walk:
                            switch (parameters.Get<ButtonMode>(0))
                            {
                                case ButtonMode.Down:
                                    // Walk toggling is ignored during a sprint.
                                    if(CurrentState == SpeedState.Sprint)
                                    {
                                        break;
                                    }

                                    // Each press toggles between Walk and Run.
                                    CurrentState = CurrentState == SpeedState.Walk ? SpeedState.Run : SpeedState.Walk;
                                    break;
                            }
                            
                            break;
                    }
                    break;
                default:
                    break; 
            }
        }

      
        #endregion
        #region IController

        public Transform Transform { get => transform; }
        public string Name { get { return name; } }
        #endregion
        #region Weapons
        public IWeaponSwitcher WeaponSwitcher { get { return GetComponent<IWeaponSwitcher>(); } }
        public void AddSubscriberToWeapons(ISubscriber subscriber)
        {
            WEAPONS.WeaponBehavior[] weaponBehaviors = GetComponentsInChildren<WEAPONS.WeaponBehavior>();
            for (int i = 0; i < weaponBehaviors.Length; i++)
            {
                weaponBehaviors[i].AddSubscriberToWeapon(subscriber);
            }
        }

      
       


        #endregion

        //---------------------------------------------------------------------------//

        // Start is called before the first frame update
        void Start()
        {
            requiredRotation = transform.rotation;
            rigidbody = GetComponent<Rigidbody>();
            settingsContainer = GetComponent<SettingsContainer>();
            animationHandler = GetComponent<IAnimatorHandler>();
            if (animationHandler != null)
            {
                animationHandler.SetSender(this);
            }
            mainCamera = ExtensionsBase.Instance<IMainCamera>(StaticType.MainCamera);

            if (IsMine)
            {
                // Only the owned unit follows camera aim and input.
                mainCamera.AddSubscriber(this);
                ExtensionsBase.AddSubscriber(StaticType.Input, this);
            }
            else
            {
                mainCamera.RemoveSubscriber(this);
                ExtensionsBase.RemoveSubscriber(StaticType.Input, this);
            }

            if (animationHandler != null)
            {
                AddSubscriber(animationHandler);
            }
            // Setting the state here fills Speed; until then it is zero.
            CurrentState = SpeedState.Run;

        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.Input, this);
            // Assumes Start has run; if it has not, mainCamera is null here.
            mainCamera.RemoveSubscriber(this);
        }

        private void FixedUpdate()
        {
            // Input is converted to world space relative to the current facing.
            var movement = (transform.TransformDirection(axis.normalized));
            if (CurrentState == SpeedState.Sprint && axis != Vector3.zero)
            {
                // When sprinting, the body turns toward the input direction and moves straight
                // forward.
                requiredRotation = Quaternion.LookRotation(requiredRotation * axis.normalized);
                movement = transform.forward;
            }
            
            var speed = Speed;
            if (axis.z < 0)
            {
                // Moving backward is 20 percent slower, so a Run speed of 5 gives 4.
                speed *= 0.8f;
            }

            // Velocity is set directly each step, so what earlier forces gave the body is
            // overwritten; a force added for this step still applies in the physics step.
            rigidbody.velocity = movement * speed;
            rigidbody.MoveRotation(requiredRotation);
        }
    }
}
