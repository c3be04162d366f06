/*
 * Runs a third-person camera rig that follows a target and turns two joints from mouse input.
 * Reaction receives mouse axis values and hero-chase messages and stores them in axis and target.
 * Update then snaps the rig to the target and applies rotation each frame, while FixedUpdate casts
 * the aiming ray and broadcasts its point to subscribers. Awake publishes the instance in the
 * MainCamera static slot, Start registers with the camera switcher, input and units container, and
 * OnDestroy reverses all of these.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class ThirdPersonCamera : MonoBehaviour, ICamera, IMainCamera
    {
        public void SetTarget(Transform target)
        {
            this.target = target;
        }
        /// <summary>
        /// Not assigned anywhere in this class, so it stays null unless another component sets it.
        /// </summary>
        public ICameraEffecter Effecter
        {
            get; set;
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
        /// Ignores null and duplicate subscribers, so Event reaches each one once.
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
        [SerializeField]
        private Transform xJoint;
        [SerializeField]
        private Transform yJoint;
        #region ISubscriber
        public string Description
        {
            get => "[ThirdPersonCamera] " + name;
            set => name = value;
        }
        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Axis:
                    {
                        // The first parameter selects the axis; Mouse_X drives yaw through axis.y
                        // and Mouse_Y drives pitch through axis.x with its sign flipped.
                        Axis axis = parameters.Get<Axis>(0);
                        switch (axis)
                        {
                            case Axis.Mouse_X:
                                this.axis.y = parameters.Get<float>(0);
                                break;
                            case Axis.Mouse_Y:
                                this.axis.x = -parameters.Get<float>(0);
                                break;
                        }
                    }
                    break;
                case Message.HeroChase:
                    // Follows a child named CameraPoint anywhere under the source, or the source
                    // itself when there is none.
                    Transform source = parameters.Get<Transform>(0);
                    Transform point = source.FindRecursively("CameraPoint");
                    target = (point == null) ? source : point;
                    break;
            }
        }
        #endregion

        #region IStatic
        public bool IsEmpty
        {
            get => false;
        }
        public StaticType StaticType
        {
            get => StaticType.MainCamera;
        }
        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }
        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }
        #endregion

        [SerializeField]
        private new Camera camera;
        /// <summary>
        /// Serialized field hiding Component.transform; Movement and the Transform property use
        /// this assigned object, which can differ from the component's own transform.
        /// </summary>
        [SerializeField]
        private new Transform transform;
        [SerializeField]
        private Transform cameraTransform;
        [SerializeField]
        private Transform target;
        private Vector2 axis;
        [SerializeField]
        private LayerMask mask = new LayerMask();
        private RaycastHit hit;
        private Ray rayFromCamera;
        private List<ISubscriber> subscribers;
        private void Awake()
        {
            SaveInstance();
        }
        private void OnDestroy()
        {
            DeleteInstance();
            if (StaticType.CameraSwitcher.Exists())
            {
                UnRegisterInSwitcher();
            }
            StaticType.Input.RemoveSubscriber(this);
            StaticType.UnitsContainer.RemoveSubscriber(this);
        }

        public Camera Camera
        {
            get
            {
                return camera;
            }
        }
        public bool IsMain
        {
            get => true;
        }
        /// <summary>
        /// Returns the prefixed Description, whereas FirstPersonCamera's Name is the plain
        /// GameObject name.
        /// </summary>
        public string Name
        {
            get => Description;
        }
        public Vector3 PointFromCamera
        {
            get; private set;
        }
        public Transform Transform => transform;
        /// <summary>
        /// Toggles the whole GameObject, so Update and FixedUpdate stop while this view is
        /// inactive.
        /// </summary>
        public void Activate(bool on)
        {
            gameObject.SetActive(on);
        }
        /// <summary>
        /// Has no existence check, so Start needs a CameraSwitcher to be present; OnDestroy checks
        /// for one before unregistering.
        /// </summary>
        public void RegisterInSwitcher()
        {
            StaticType.CameraSwitcher.Instance<ICameraSwitcher>().AddCamera(this);
        }
        public void UnRegisterInSwitcher()
        {
            StaticType.CameraSwitcher.Instance<ICameraSwitcher>().RemoveCamera(this);
        }
        private void Start()
        {
            RegisterInSwitcher();
            StaticType.Input.AddSubscriber(this);
            StaticType.UnitsContainer.AddSubscriber(this);
        }
        private void Update()
        {
            Movement();
            Rotation();
        }
        void Movement()
        {
            if (target == null) {
                return;
            }
            // Copies the position outright each frame, with no smoothing.
            transform.position = target.position;
        }
        void Rotation()
        {
            // Adds axis degrees every frame without deltaTime scaling, and axis keeps its last
            // values between messages.
            xJoint.Rotate(axis.x * Vector3.right);
            yJoint.Rotate(axis.y * Vector3.up);
        }
        private void FixedUpdate()
        {
            // Same aiming ray as the first-person camera: the origin is shifted by 1.25 times the
            // local z, with a fallback point 500 units out that the hit point replaces when the
            // mask is hit.
            rayFromCamera.origin = cameraTransform.position - cameraTransform.forward * cameraTransform.localPosition.z * 1.25f;
            rayFromCamera.direction = cameraTransform.forward;
            PointFromCamera = rayFromCamera.origin + rayFromCamera.direction * 500;
            if(Physics.Raycast(rayFromCamera, out hit, 500, mask))
            {
                PointFromCamera = hit.point;
            }
            Event(Message.Aiming, PointFromCamera, rayFromCamera);
        }
        private void OnDrawGizmos()
        {
            // Draws a yellow line from the ray origin to the aim point, with 0.05-radius magenta
            // spheres marking both ends.
            Debug.DrawLine(rayFromCamera.origin, PointFromCamera, Color.yellow);
            Gizmos.color = Color.magenta;
            Gizmos.DrawWireSphere(rayFromCamera.origin, 0.05f);
            Gizmos.DrawWireSphere(PointFromCamera, 0.05f);
        }
    }
}
