/*
 * Orbiting base camera that spins its transform around the world Y axis each frame, adds
 * mouse-drag rotation and scroll zoom, and switches itself on or off as page changes arrive. Awake
 * stores it as the MainCamera static instance when mainCamera is set. Start subscribes it to every
 * sender listed in senders and, for the main camera, registers it with the camera switcher if one
 * exists. Page messages reach Reaction, which toggles the GameObject and parks the auto-spin speed
 * while shop or equipment pages are open. It also forwards its own events to a lazily created
 * subscriber list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class CameraInBase : MonoBehaviour, ISubscriber, ICamera, IMainCamera
    {
        [SerializeField]
        private float rotationSpeed = 3f;
        /// <summary>
        /// Speed restored on returning to the base page; Start overwrites this with rotationSpeed,
        /// so the initializer only matters before Start runs.
        /// </summary>
        private float rotationSpeedSave = 6f;

        [SerializeField]
        private float zoomSpeed = 3f;
        [SerializeField]
        private bool mainCamera = true;
        [SerializeField]
        private List<Page> enablePages;
        [SerializeField]
        private StaticType[] senders;

        [SerializeField]
        private float targetRotation;
        [SerializeField]
        private float target;

        [SerializeField]
        private Camera camera;

        [SerializeField]
        private Clamper zoom;

        public ICameraEffecter Effecter { get; set; }

        public Vector3 PointFromCamera => default;

        public Transform Transform => transform;

        public Camera Camera
        {
            get
            {
                // Falls back to the first Camera on this object or its children and caches it for
                // later calls.
                if (camera == null)
                {
                    camera = GetComponentInChildren<Camera>();
                }

                return camera;
            }
        }

        bool chase = false;

        public void SetTarget(Transform target)
        {
        }

        Coroutine move;
        Coroutine force;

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

        List<ISubscriber> subscribers;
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
            // Count is re-read on each pass, so a subscriber added during a Reaction is also
            // called in the same dispatch.
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        public bool IsEmpty => false;

        public StaticType StaticType => CyreLor.StaticType.MainCamera;

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        private void Awake()
        {
            if (mainCamera)
            {
                SaveInstance();
            }
        }

        public string Description
        {
            get => "[CameraInBase] " + name;
            set => name = value;
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.HeroChase:
                    break;
                case Message.SetPage:
                    var page = parameters.Get<Page>(0);
                    // Deactivating the GameObject also stops Update, so the camera neither spins
                    // nor zooms on pages missing from enablePages.
                    gameObject.SetActive(enablePages.Contains(page));
                    if (page == Page.Shop || page == Page.Equipment)
                    {
                        // When speed is already 0 the earlier saved value is kept; e.g. speed 3,
                        // Shop saves 3 and sets 0, Equipment keeps 3, and Base restores 3.
                        rotationSpeedSave = rotationSpeed == 0 ? rotationSpeedSave : rotationSpeed;
                        rotationSpeed = 0;
                    }
                    if (page == Page.Base)
                    {
                        rotationSpeed = rotationSpeedSave;
                    }

                    break;
            }
        }

        public string Name => name;

        public bool IsMain => true;

        public void Activate(bool on)
        {
            Camera.enabled = on;
        }

        public void RegisterInSwitcher()
        {
            if(ExtensionsBase.Exists(StaticType.CameraSwitcher))
            {
                ExtensionsBase.Instance<ICameraSwitcher>(StaticType.CameraSwitcher).AddCamera(this);
            }
        }

        public void UnRegisterInSwitcher()
        {
            if (ExtensionsBase.Exists(StaticType.CameraSwitcher))
            {
                ExtensionsBase.Instance<ICameraSwitcher>(StaticType.CameraSwitcher).RemoveCamera(this);
            }
        }

        void Start()
        {
            for (int i = 0; i < senders.Length; i++)
            {
                // Done in Start, after every Awake in the scene has run, so instances registered
                // there can be looked up.
                StaticContainer.Get(senders[i]).AddSubscriber(this);
            }

            if (mainCamera)
            {
                RegisterInSwitcher();
            }
             rotationSpeedSave = rotationSpeed;
        }

        private void OnDestroy()
        {
            for (int i = 0; i < senders.Length; i++)
            {
                ExtensionsBase.RemoveSubscriber(senders[i], this);
            }

            if(mainCamera)
            {
                UnRegisterInSwitcher();
                // Clears the MainCamera slot only if it still points here, so a main camera that
                // registered later is not removed.
                if(ExtensionsBase.Instance(StaticType.MainCamera) == this)
                {
                    DeleteInstance();
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (!chase)
            {
                // While the left button is held, horizontal mouse movement is scaled by 100 and
                // added to the spin; e.g. speed 3 and axis 0.5 give 53 degrees per second, about
                // 1.06 degrees at 0.02 s per frame.
                var colTile = (Input.GetMouseButton(0) ? (Input.GetAxis("Mouse_X") * 100) : 0);
                transform.Rotate(Vector3.up, (rotationSpeed + colTile) * Time.deltaTime);

                var ax = Input.GetAxis("Mouse_Scroll");
                // Scroll input is scaled by frame time and zoomSpeed before being passed to zoom.
                var speed = Time.deltaTime * zoomSpeed * ax;
                zoom.Plus(speed);
            }
            // Written every frame, even while chase is set, so fieldOfView always follows
            // zoom.current.
            Camera.fieldOfView = zoom.current;

        }

        /// <summary>
        /// Turns the yaw from targetRotation toward the given angle over several frames, then wraps
        /// the result into the 0 to 360 range.
        /// </summary>
        IEnumerator Move(float target)
        {
            this.target = target;
            // Picks the shorter way round: with targetRotation 350 and target 10 the gap is 340,
            // so target becomes 370 and the camera turns 20 degrees forward instead of 340 back.
            // This adjusted value stays local; the field keeps the angle as passed in.
            target += Mathf.Abs(target - targetRotation) > 180 ? Mathf.Sign(targetRotation - target) * 360 : 0;

            while (!Mathf.Approximately(targetRotation, target))
            {
                var direction = target - targetRotation;
                // The rate is the squared distance clamped between 1 and rotationSpeed degrees per
                // second; e.g. 20 degrees away gives 400, clamped to 3, while 0.5 degrees away
                // gives 0.25, raised to 1.
                targetRotation += (Mathf.Clamp(Mathf.Abs(direction) * Mathf.Abs(direction), 1, rotationSpeed) * Mathf.Sign(direction)) * Time.deltaTime;
                transform.eulerAngles = new Vector3(0, targetRotation, 0);
                yield return null;
            }

            // Mathf.Repeat maps 370 back to 10, so the stored yaw stays in range after a
            // wrap-around turn.
            targetRotation = Mathf.Repeat(target, 360);
            transform.eulerAngles = new Vector3(0, targetRotation, 0);
        }
    }
}
