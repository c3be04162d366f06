/*
 * Base main-camera component. It registers itself in StaticContainer under MainCamera on Awake,
 * subscribes to the Input and GameManager entries in Start, and undoes both on destroy. It relays
 * messages to its own subscribers through Event and exposes a ray and a hit point through the
 * screen centre. It also lazily builds a level "Camera Root" transform. Subclasses add behaviour
 * by overriding Reaction, GetRay and SetTarget.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class CameraBehaviour : MonoBehaviour, IMainCamera
    {
        #region INTERFACE REALIZATIONS
        
        public ICameraEffecter Effecter { get; set; }
        #region INTERFACE PROPERTIES
        /// <summary>
        /// The getter adds a prefix that the setter does not strip, so setting "Cam" and reading it
        /// back gives "[CameraBehavior] Cam".
        /// </summary>
        public string Description
        {
            get
            {
                return "[CameraBehavior] " + name;
            }
            set
            {
                name = value;
            }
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
        #endregion
        #region INTERFACE METHOD REALIZATIONS
        public virtual void SetTarget(Transform target)
        {
        }

        /// <summary>
        /// Duplicates are ignored, so each subscriber receives an event once per Event call.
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
        /// <summary>
        /// Count is re-read on every pass, so a subscriber added during a reaction is reached in
        /// the same call.
        /// </summary>
        public void Event(Message type, params object[] parameters)
        {
            ISubscriber subscriber;
            int i;
            for (i = 0; i < Subscribers.Count; i++)
            {
                subscriber = Subscribers[i];

                subscriber.Reaction(type, parameters);
            }
        }

        #region CASES
        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                default:
                    break;
            }
        }
        #endregion

        #endregion

        #endregion


        #region COMPONENTS FIELDS

        [SerializeField]
        protected new Transform transform;
        [SerializeField]
        private Camera mainCamera;

        #endregion


        #region PROPERTIES

        public bool IsEmpty { get => false; }
        public StaticType StaticType => StaticType.MainCamera;

        /// <summary>
        /// The root copies the camera's rotation and then zeroes its pitch, keeping yaw and roll: a
        /// camera at (30, 90, 0) gives a root at (0, 90, 0).
        /// </summary>
        public static Transform Root
        {
            get
            {
                if (instance.root == null)
                {
                    instance.root = new GameObject("Camera Root").transform;
                    instance.root.rotation = instance.transform.rotation;
                    instance.root.localEulerAngles = new Vector3(0f, instance.root.localEulerAngles.y, instance.root.localEulerAngles.z);
                }
                return instance.root;
            }
        }
        public Transform Transform => transform;

        #endregion


        #region STATIC

        public void SaveInstance() => StaticContainer.Set(this.StaticType, this);
        public void DeleteInstance() => StaticContainer.Set(this.StaticType, null);
        private void Awake() => SaveInstance();

        #endregion
        

        #region RAYCAST

        public Camera Camera => mainCamera;
        public Ray RayFromCamera => GetRay();
        public Vector3 PointFromCamera
        {
            get
            {
                Ray ray = RayFromCamera;
                RaycastHit hit;
                // A mask of -1 selects every layer. A miss within 100 units returns Vector3.zero,
                // which a caller cannot tell apart from a hit at the origin.
                LayerMask mask = -1;
                if (Physics.Raycast(ray, out hit, 100f, mask))
                {
                    return hit.point;
                }
                return Vector3.zero;
            }
        }

        protected virtual Ray GetRay()
        {
            // Integer division picks the centre pixel, e.g. a 1921×1080 screen gives (960, 540).
            Vector3 center = new Vector3(Screen.width / 2, Screen.height / 2);
            return Camera.ScreenPointToRay(center);
        }
        
        #endregion


        #region PRIVATE

        protected static CameraBehaviour instance = null;
        protected Transform root;
        private List<ISubscriber> subscribers;

        #region UNITY METHODS

        /// <summary>
        /// Without an assigned transform it logs and returns before subscribing, so the component
        /// then receives no Input or GameManager messages.
        /// </summary>
        protected virtual void Start()
        {
            if (transform == null)
            {
                Debug.LogError("SET transform!!!", this);
                return;
            }

            StaticType.Input.AddSubscriber(this);
            StaticType.GameManager.AddSubscriber(this);
        }
        
        /// <summary>
        /// Fills the serialized fields from this object's Transform and from the first Camera on
        /// itself or its children.
        /// </summary>
        public void InitComponents()
        {
            transform = GetComponent<Transform>();
            mainCamera = GetComponentInChildren<Camera>();
        }

        private void OnDestroy()
        {
            DeleteInstance();

            StaticType.Input.RemoveSubscriber(this);
            StaticType.GameManager.RemoveSubscriber(this);
        }
        
        #endregion


        #endregion
    }
}
