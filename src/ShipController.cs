/*
 * Drives a rigidbody ship from axis input and also passes events to its own subscriber list. When
 * the ship is flagged as the local unit, Start subscribes it to the Input static, and Reaction
 * stores horizontal and vertical input in the x and z of the axis vector. FixedUpdate then turns
 * the ship toward that direction once it is moving. It also pushes the ship forward until the ship
 * reaches the Speed setting. Subscribers added through AddSubscriber are notified in list order by
 * Event.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class ShipController : MonoBehaviour, IUnitController
    {
        #region VARIABLES
        /// <summary>
        /// The inspector value decides at Start whether input is subscribed. Setting the value
        /// through IsMine also registers the ship as the game manager's current unit.
        /// </summary>
        [SerializeField] bool isMine;

        /// <summary>
        /// Only x and z are written, from Axis messages. This class does not change y.
        /// </summary>
        [SerializeField]  Vector3 axis;
        /// <summary>
        /// Target distance above the water surface used by Hover.
        /// </summary>
        [SerializeField]  float height = 2f;
        
        SettingsContainer     settingsContainer;

        Rigidbody rigidbody;
        List<ISubscriber> subscribers;
   
        #endregion
        #region IObject
        /// <summary>
        /// The list is created on first access, so subscribers can be added before any other setup
        /// has run.
        /// </summary>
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
        /// Null subscribers are logged and dropped, and duplicates are ignored, so each subscriber
        /// is notified at most once per Event.
        /// </summary>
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
        /// <summary>
        /// The loop walks the live list by index and re-reads Count on each pass, so a callback
        /// that adds or removes subscribers changes which later entries are reached.
        /// </summary>
        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {                
                Subscribers[i].Reaction(message, parameters);
            }
        }
        public string Description
        {
            get { return "[" + "ShipController" + "] " + this.name; }
            set { this.name = value; }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                // The Axis message carries which axis changed and its float value. Horizontal
                // feeds axis.x, Vertical feeds axis.z, and other axis kinds are ignored.
                case Message.Axis: switch (parameters.Get<Axis>(0))
                    {
                        case Axis.Horizontal: axis.x = parameters.Get<float>(0); break;
                        case Axis.Vertical: axis.z = parameters.Get<float>(0); break;
                    }
                    break;
            }
            
        }
        #endregion
        #region IController
        public IAI AI { get; set; }
        public Transform Transform { get { return transform; } }
        public bool Enabled { get { return enabled; } set { enabled = value; } }
      
        public string Name { get { return name; } }
        public void AddSubscriberToWeapons(ISubscriber subscriber)
        {
        }
       
        

        public bool IsMine
        {
            get { return isMine; }
            // Only setting true has an effect outside the field, registering this unit with the
            // game manager. Setting false neither undoes that nor changes the Input subscription
            // made in Start.
            set
            {
                isMine = value;
                if (isMine)
                {
                    ExtensionsBase.Instance<IGameManager>(StaticType.GameManager).SetCurrent(this);
                }
            }
        }
        public ISettingsContainer SettingsContainer
        {
            get
            {
                if (settingsContainer == null)
                {
                    // GetOrAdd makes sure a container exists even when none was attached. Start
                    // later reassigns this field from GetComponent.
                    settingsContainer = gameObject.GetOrAdd<SettingsContainer>();
                }
                return settingsContainer;
            }
        }
        public int Team { get; set; }
        public IWeaponSwitcher WeaponSwitcher { get; set; }
        #endregion

        //---------------------------------------------------------------------------//




        // Start is called before the first frame update
        void Start()
        {
            rigidbody = GetComponent<Rigidbody>();
            settingsContainer = GetComponent<SettingsContainer>();

            // The subscription is decided once here, so changing IsMine later neither adds nor
            // removes the Input subscription.
            if (IsMine)
            {
                ExtensionsBase.AddSubscriber(StaticType.Input, this);
            }
            else
            {
                ExtensionsBase.RemoveSubscriber(StaticType.Input, this);
            }
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.Input, this);
        }

        public void SetAxis(float x, float z)
        {
            
        }

        private void FixedUpdate()
        {
            // With no input this method adds no thrust and no rotation.
            if(axis.magnitude > Mathf.Epsilon)
            {
                // Scaling by 10 does not change the direction, and LookRotation uses only the
                // direction.
                var lookRotation = Quaternion.LookRotation(axis * 10);
                // Turning is held off at or below 2 units per second, so a ship at rest does not
                // rotate in place. Each step covers deltaTime times Turn of the remaining angle:
                // with Turn 5 and a 0.02 s step, that is 10% per step.
                if (rigidbody.velocity.magnitude > 2f)
                {
                    rigidbody.MoveRotation(Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * settingsContainer.GetSetting(SettingName.Turn).current));
                }
              
                // Thrust is added along the current facing only while the speed is below the
                // current Speed value. The ship accelerates up to that speed and then receives no
                // further push.
                if (rigidbody.velocity.magnitude < settingsContainer.GetSetting(SettingName.Speed).current)
                {
                    rigidbody.AddForce(transform.forward * settingsContainer.GetSetting(SettingName.Accelerate).current);
                }
                
            }
        }

        private void Hover()
        {
            RaycastHit hit;
            if(Physics.SphereCast(this.transform.position, 2f, Vector3.down, out hit, 5f, LayerMask.NameToLayer("Water")))
            {
                // This local shadows the field. The field keeps the target distance and the local
                // holds the measured one.
                float height = transform.position.y - hit.point.y;
                Debug.LogError("height: " + height);
                rigidbody.AddForce(Vector3.up * (height - this.height) * settingsContainer.GetSetting(SettingName.Accelerate).current);
            }
        }
    }
}
