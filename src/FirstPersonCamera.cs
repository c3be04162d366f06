/*
 * Drives a first-person view. Input, crouch, recoil, death and respawn arrive as messages through
 * Reaction, which updates shared fields such as axis, currentPosition and the recoil routine.
 * FixedUpdate reads those fields each physics step to turn the pitch transform and the yaw
 * rotationObject, ease toward the current anchor point, offset the hands model, and cast an aiming
 * ray whose point is broadcast to subscribers. Awake publishes the instance in the MainCamera
 * static slot. Start registers with the camera switcher, subscribes to input and sets up the
 * anchor and auto-aimer that FixedUpdate relies on, and OnDestroy removes the switcher entry and
 * clears the slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class FirstPersonCamera : MonoBehaviour, ICamera, IMainCamera
    {
        /// <summary>
        /// Looked up lazily on the same GameObject and cached; while no component implements
        /// ICameraEffecter, each access searches again and returns null.
        /// </summary>
        public ICameraEffecter Effecter
        {
            get
            {
                if (cameraEffecter == null)
                {
                    cameraEffecter = GetComponent<ICameraEffecter>();
                }
                return cameraEffecter;
            }
        }

        /// <summary>
        /// Degrees per second per unit of look input outside zoom; x scales yaw and y scales pitch.
        /// </summary>
        [SerializeField]
        private Vector2 sencitivityNormal = new Vector2(100, 50);
        /// <summary>
        /// Sensitivity at the zoomed end; the Sencitivity getter blends from here toward
        /// sencitivityNormal by the zoom FOV percent.
        /// </summary>
        [SerializeField]
        private Vector2 sencitivityZoom = new Vector2(10, 5);
        /// <summary>
        /// Recomputed on every read and written back into the serialized sencitivity field. In zoom
        /// with the defaults and ZoomFOV.Percent 0.5, the blend gives (10,5) + 0.5 * (90,45) = (55,
        /// 27.5); a MouseSensitivity option of 50 then scales that by 0.5 to (27.5, 13.75). Without
        /// an Options instance the option scaling is skipped.
        /// </summary>
        private Vector2 Sencitivity
        {
            get
            {
                sencitivity = Effecter.InZoom ? sencitivityZoom + Effecter.ZoomFOV.Percent * (sencitivityNormal - sencitivityZoom) : sencitivityNormal;
                if (StaticType.Options.Exists())
                {
                    sencitivity *= StaticType.Options.Instance<IOptions>().GetValue(OptionType.MouseSensitivity) * 0.01f;
                }
                return sencitivity;
            }
        }
        /// <summary>
        /// Hides the inherited Component.camera member; Activate toggles only this Camera
        /// component, not the GameObject.
        /// </summary>
        [SerializeField]
        private new Camera camera;
        public Camera Camera
        {
            get
            {
                return camera;
            }
        }
        public Transform Transform
        {
            get
            {
                return transform;
            }
        }
        public Vector3 PointFromCamera
        {
            get;
            set;
        }
        public void SetTarget(Transform target)
        {
        }
        /// <summary>
        /// Created on first access so Event and AddSubscriber never see a null list.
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
        /// Skips a subscriber that is already listed, so Event calls each one once.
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
        /// Notifies subscribers by index in list order; Count is re-read each pass, so a subscriber
        /// added during dispatch is also reached.
        /// </summary>
        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        #region IStatic
        public bool IsEmpty
        {
            get => false;
        }
        public StaticType StaticType
        {
            get => StaticType.MainCamera;
        }
        /// <summary>
        /// Both camera classes write the same MainCamera slot, so the instance whose SaveInstance
        /// ran last is the one held.
        /// </summary>
        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }
        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }
        #endregion
        public string Description
        {
            get => "[FirstPersonCamera] " + name;
            // Setting renames the GameObject directly, without the prefix the getter adds.
            set => name = value;
        }
        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Crouch:
                    // Only switches the anchor that FixedUpdate eases toward, so the camera glides
                    // to the new height rather than jumping.
                    if (parameters.Get<bool>(0))
                    {
                        currentPosition = crouchPosition;
                    }
                    else
                    {
                        currentPosition = normalPosition;
                    }
                    break;
                case Message.Axis:
                    // Keys 2 and 3 carry horizontal and vertical look input; TryGetValue writes 0
                    // when a key is missing, so an absent key stops turning on that axis.
                    Dictionary<int, float> dict = parameters.Get<Dictionary<int, float>>(0);
                    dict.TryGetValue(2, out axis.x);
                    dict.TryGetValue(3, out axis.y);
                    break;
                case Message.EffectRequest:
                    break;
                case Message.Button:
                    // Fire2 pressed down toggles zoom: the new state is the opposite of the
                    // effecter's current one, the hands camera renders nothing while zoomed and
                    // only the LocalPlayer layer otherwise, and the UI receives the new state.
                    // InZoom itself is not changed here.
                    if (handsCamera != null && parameters.Get<ButtonKey>(0) == ButtonKey.Fire2 && parameters.Get<ButtonMode>(0) == ButtonMode.Down)
                    {
                        bool zoom = !Effecter.InZoom;
                        handsCamera.cullingMask = zoom ? 0 : 1 << LayerMask.NameToLayer("LocalPlayer");
                        StaticType.UI.Event(Message.Zoom, zoom);
                    }
                    break;
                case Message.Recoil:
                    Debug.LogFormat(this, "Recoil!");
                    // A pending kick is cancelled and the current recoil value subtracted from the
                    // base pitch before a new kick is scheduled.
                    if (recoilRoutine != null)
                    {
                        StopCoroutine(recoilRoutine);
                        currentEulerAngles.x -= recoil.Value;
                    }
                    // The kick starts 0.02 s later with the power taken from the first parameter.
                    recoilRoutine = StartCoroutine(RecoilRoutine(0.02f, parameters.Get<float>(0)));
                    break;
                case Message.Destroy:
                    currentPosition = deathPosition;
                    handsCamera.gameObject.SetActive(false);
                    break;
                case Message.Respawn:
                    currentPosition = normalPosition;
                    handsCamera.gameObject.SetActive(true);
                    break;
            }
        }
        public string Name
        {
            get => name;
        }
        public bool IsMain
        {
            get => true;
        }
        /// <summary>
        /// Enables only the Camera component, so FixedUpdate, input handling and the aiming ray
        /// keep running while this view is off.
        /// </summary>
        public void Activate(bool on)
        {
            Camera.enabled = on;
        }
        public void RegisterInSwitcher()
        {
            if (StaticType.CameraSwitcher.Exists())
            {
                StaticType.CameraSwitcher.Instance<ICameraSwitcher>().AddCamera(this);
            }
        }
        public void UnRegisterInSwitcher()
        {
            if (StaticType.CameraSwitcher.Exists())
            {
                StaticType.CameraSwitcher.Instance<ICameraSwitcher>().RemoveCamera(this);
            }
        }
        [SerializeField]
        private Transform rotationObject;
        [SerializeField]
        private Recoil recoil;
        IEnumerator RecoilRoutine(float delay, float power)
        {
            yield return new WaitForSeconds(delay);
            recoil.Start(this, power);
        }
        /// <summary>
        /// Latest look input; x turns yaw and y turns pitch. It keeps its value between messages,
        /// so turning continues until a new Axis message arrives.
        /// </summary>
        [SerializeField]
        private Vector2 axis = new Vector2();
        [SerializeField]
        private Transform normalPosition;
        [SerializeField]
        private Transform crouchPosition;
        [SerializeField]
        private Transform deathPosition;
        /// <summary>
        /// Base pitch (x) and yaw (y) in degrees, with pitch held within -85..85; recoil is
        /// subtracted only when pitch is applied to the transform.
        /// </summary>
        [SerializeField]
        private Vector3 currentEulerAngles = new Vector3();
        private Transform currentPosition;
        private void Awake()
        {
            SaveInstance();
        }
        [SerializeField]
        private Transform cameraTransform;
        [SerializeField]
        private Camera handsCamera;
        [SerializeField]
        private AutoAimer autoAimer;
        /// <summary>
        /// OnEnable runs before Start on first activation, so the started flag leaves the first
        /// input subscription to Start and later re-enables resubscribe through OnEnable.
        /// </summary>
        private void Start()
        {
            RegisterInSwitcher();
            currentPosition = normalPosition;
            if (gameObject.activeSelf)
            {
                StaticType.Input.AddSubscriber(this);
            }
            // Rest position of the hands camera's second child, the base for the recoil pull-back
            // applied in FixedUpdate.
            handsPos = handsCamera.transform.GetChild(1).localPosition;
            autoAimer.Init(rotationObject, this.Transform);
            started = true;
        }
        private bool started;
        private void OnEnable()
        {
            if (started)
            {
                StaticType.Input.AddSubscriber(this);
            }
        }
        private void OnDisable()
        {
            StaticType.Input.RemoveSubscriber(this);
        }
        private void OnDestroy()
        {
            UnRegisterInSwitcher();
            DeleteInstance();
        }
        private RaycastHit hit;
        private Ray rayFromCamera;
        private Vector3 handsPos;
        [SerializeField]
        private LayerMask mask = new LayerMask();
        private ICameraEffecter cameraEffecter;
        private Coroutine recoilRoutine;
        [SerializeField]
        private Vector2 sencitivity;
        private List<ISubscriber> subscribers;
        private void FixedUpdate()
        {
            // Auto-aim takes over only while zoomed, with the aimer active and no look input held.
            // Its output is stored in axis; when non-zero, later steps take the manual branch and
            // turn by it until an Axis message replaces it.
            autoAimer.Check();
            if (Effecter.InZoom && autoAimer.Active && axis.magnitude == 0)
            {
                axis = autoAimer.Update(recoil.Value);
                // Reads the actual pitch back; Unity reports 0..360, so 350 becomes -10 to match
                // the signed -85..85 range used by the manual branch.
                currentEulerAngles.x = Transform.localEulerAngles.x;
                if(currentEulerAngles.x > 180)
                {
                    currentEulerAngles.x -= 360;
                }
                currentEulerAngles.y = rotationObject.localEulerAngles.y;
            }
            else
            {
                // Example: axis.y 1, fixedDeltaTime 0.02 and sensitivity y 50 lower the x angle by
                // 1 degree this step.
                currentEulerAngles.x -= axis.y * Time.fixedDeltaTime * Sencitivity.y;
                currentEulerAngles.y += axis.x * Time.fixedDeltaTime * Sencitivity.x;
                if (currentEulerAngles.x > 85) currentEulerAngles.x = 85;
                if (currentEulerAngles.x < -85) currentEulerAngles.x = -85;
                Transform.localEulerAngles = (currentEulerAngles.x - recoil.Value) * Vector3.right;
                rotationObject.localEulerAngles = currentEulerAngles.y * Vector3.up;
                // Moves a fraction fixedDeltaTime * 2 of the way toward the anchor each step, e.g.
                // 0.04 at a 0.02 s step, which gives the easing.
                Transform.position = Vector3.Slerp(Transform.position, currentPosition.position, Time.fixedDeltaTime * 2);
            }
            // Pulls the hands model back along local z by recoil / 60, e.g. a recoil of 30 moves
            // it 0.5 units.
            handsCamera.transform.GetChild(1).localPosition = handsPos + new Vector3(0, 0, -recoil.Value / 60);
            Ray();
        }
        private void Ray()
        {
            // Shifts the origin along the view direction by 1.25 times the camera's local z; a
            // local z of -2 puts the origin 2.5 units ahead of the camera.
            rayFromCamera.origin = cameraTransform.position - cameraTransform.forward * cameraTransform.localPosition.z * 1.25f;
            rayFromCamera.direction = cameraTransform.forward;
            // Falls back to a point 500 units along the ray when nothing on the mask is hit within
            // that range.
            PointFromCamera = rayFromCamera.origin + rayFromCamera.direction * 500;
            if (Physics.Raycast(rayFromCamera, out hit, 500, mask))
            {
                PointFromCamera = hit.point;
            }
            // Subscribers receive the aim point first and the ray second.
            Event(Message.Aiming, PointFromCamera, rayFromCamera);
        }
        private void OnDrawGizmos()
        {
            autoAimer.Draw();
        }

    }
}
