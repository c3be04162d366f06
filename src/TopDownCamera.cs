/*
 * Top-down camera rig that follows a target with an offset driven by input axes, switches between
 * perspective and two orthographic yaw setups, and animates zoom with coroutines. Start subscribes
 * to UI messages. Reaction updates the axes, target, page and zoom, and Update moves the rig each
 * frame. The rig's transform holds yaw and position, the camera's parent holds pitch, and the
 * camera's local position holds perspective zoom or shop height. On the shop page, Update turns
 * the rig by touch instead of following.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace CyreLor
{
    public class TopDownCamera : CameraBehaviour
    {
        [SerializeField] private float speed = 10.0f;
        [SerializeField] private float rotationSpeed = 50.0f;
        /// <summary>
        /// Distance the follow point moves away from the target per unit of combined axis input.
        /// </summary>
        [SerializeField] private float offset = 2.5f;
        [SerializeField] private Transform target;
        /// <summary>
        /// Perspective zoom range: current is the camera's local z, which SetZoomPerspective lerps
        /// toward GetPercent of the requested percent; the orthographic range below drives
        /// orthographicSize the same way.
        /// </summary>
        [SerializeField] private Clamper zoomConstraints = new Clamper(-30, -18, -18);
        [SerializeField] private Clamper zoomOrtographic = new Clamper(10, 10, 30);
        /// <summary>
        /// Replaced in Start by the upper half of the screen in pixels; shop rotation reacts only
        /// to touches inside it.
        /// </summary>
        [SerializeField] private Rect rectInput;
        [SerializeField] private CameraMode defaultMode = CameraMode.Ortographic45;
        [SerializeField] private LayerMask mainCullingMask = ~0;
        [SerializeField] private LayerMask shopCullingMask = ~0;
        [SerializeField] private float shopZoom = -0.34f;
        [SerializeField] private float shopY = -1.3f;
        private CameraMode mode;

        /// <summary>
        /// Yaw offsets; one is picked at random and added on each ToBattle message.
        /// </summary>
        private float[] randomY = new float[] { 90, -90, 180, 0 };

        private Coroutine coroutine;

        private Vector2 axisLeft = new Vector2();
        private Vector2 axisRight = new Vector2();
        private Vector3 axisDelta = new Vector3();

        private float axisX;
        private float axisY;
        private Vector3 eulerAngles = new Vector3();
        private Vector3 point = new Vector3();
        private Vector3 additional = new Vector3();

        private bool inShop;
        private Page page = Page.Base;

        /// <summary>
        /// Last zoom that crossed the 0.5 threshold. Starting at -1, the first zoom above 0.5
        /// reports true, while a first zoom at or below 0.5 sends nothing.
        /// </summary>
        private float zoom = -1;

        private void SwitchMode()
        {
            // Perspective goes to Ortographic45, Ortographic45 goes to Ortographic90, and
            // Ortographic90 goes back to Ortographic45, so this switch never returns to
            // perspective.
            CameraMode foo = this.mode == CameraMode.Perspective ? CameraMode.Ortographic45 : this.mode == CameraMode.Ortographic90
                ? CameraMode.Ortographic45
                : CameraMode.Ortographic90;

            ChangeMode(foo);
        }

        private void ChangeMode(CameraMode mode)
        {
            // Every mode except Perspective is orthographic; the two orthographic modes differ
            // only in rig yaw (135 for Ortographic45, 0 for Ortographic90), with the parent
            // pitched to 45 degrees.
            this.Camera.orthographic = mode != CameraMode.Perspective;

            if (this.Camera.orthographic)
            {
                this.eulerAngles = new Vector3(0, mode == CameraMode.Ortographic45 ? 135 : 0, 0);
                this.transform.eulerAngles = eulerAngles;
                // A negative near plane lets an orthographic camera draw geometry up to 100 units
                // behind its own position.
                this.Camera.nearClipPlane = -100;
                this.Camera.transform.parent.localEulerAngles = new Vector3(45, 0, 0);
            }
            else
            {
                this.Camera.nearClipPlane = 0.01f;
                this.eulerAngles = Vector3.zero;
                this.transform.eulerAngles = eulerAngles;
                this.Camera.transform.parent.localEulerAngles = new Vector3(50, 0, 0);
            }

            this.mode = mode;
        }


        public override void SetTarget(Transform target)
        {
            base.SetTarget(target);
            this.target = target;
        }

        protected override Ray GetRay()
        {
            Vector3 foo = Input.mousePosition;
            return Camera.ScreenPointToRay(foo);
        }

        protected override void Start()
        {
            base.Start();
            instance = this;
            if (this.transform == null)
            {
                Debug.LogError("SET transform!!!", this);
                return;
            }
            if (ExtensionsBase.Instance<IGameManager>(StaticType.GameManager) != null)
            {
                // The first target is the game manager's current transform when that manager
                // exists; otherwise Update does nothing until a target is set.
                SetTarget(ExtensionsBase.Instance<IGameManager>(StaticType.GameManager).CurrentTransform);
            }
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            // Runs before ChangeMode, so the zoom coroutine picked depends on the camera's
            // orthographic flag as it was before defaultMode is applied.
            SetZoom(0);
            ChangeMode(defaultMode);
            rectInput = new Rect(0, Screen.height * 0.5f, Screen.width, Screen.height * 0.5f);
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.Input, this);
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

        private void Update()
        {
            if (this.transform == null)
            {
                return;
            }
            if (target == null)
            {
                return;
            }



            if (inShop)
            {
                if (Input.touchCount > 0)
                {
                    Touch foo = Input.GetTouch(0);
                    // A horizontal drag turns the rig about Y: a 20-pixel drag with deltaTime 0.02
                    // and rotationSpeed 50 adds 20 degrees.
                    if(rectInput.Contains(foo.position))
                    {
                        eulerAngles.y += foo.deltaPosition.x * Time.deltaTime * rotationSpeed;
                        this.transform.eulerAngles = eulerAngles;
                    }
                }
            }
            else
            {
                // Only the left axis is normalized, and the right axis is added on top. With yaw
                // 0, offset 2.5 and left axis (1,0), the point is 2.5 units along +X from the
                // target, and Slerp eases the rig toward it at Time.deltaTime * speed.
                axisLeft.Normalize();
                axisDelta.Set(axisLeft.x + axisRight.x, 0, axisLeft.y + axisRight.y);
                additional = Quaternion.Euler(0, eulerAngles.y, 0) * axisDelta;
                point = target.position + (additional * offset);
                this.transform.position = Vector3.Slerp(this.transform.position, point, Time.deltaTime * speed);
            }

        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(point, 0.5f);
        }

        public override void Reaction(Message type, object[] parameters)
        {
            switch (type)
            {
                case Message.Choose:
                    SetTarget(parameters.Get<Transform>(0));
                    break;
                case Message.Axis:
                    Dictionary<int, float> axis = parameters.Get<Dictionary<int, float>>(0);
                    axis.TryGetValue(0, out axisX);
                    axis.TryGetValue(1, out axisY);
                    // Keys 0 and 1 are the left axis and keys 2 and 3 the right; TryGetValue
                    // writes 0 for a missing key. On the battle page a zero left input is ignored,
                    // so the last nonzero left axis keeps its offset; on other pages zero clears
                    // it.
                    if (axisX != 0 || axisY != 0 || this.page != Page.Battle)
                    {
                        axisLeft.x = axisX;
                        axisLeft.y = axisY;
                    }

                    axis.TryGetValue(2, out axisRight.x);
                    axis.TryGetValue(3, out axisRight.y);

                    break;
                case Message.SetPage:
                    this.page = parameters.Get<Page>(0);
                    // Only the shop page uses the shop culling mask and touch rotation; Battle
                    // changes nothing else here.
                    inShop = this.page == Page.Shop;
                    this.Camera.cullingMask = inShop ? shopCullingMask : mainCullingMask;
                    switch (this.page)
                    {
                        case Page.Battle:
                            break;
                        case Page.Shop:
                            // Shop view: zoom to shopZoom, pitch the parent to 25 degrees and move
                            // the camera by shopY; yaw becomes 180 in Ortographic45 and 0
                            // otherwise.
                            SetZoom(shopZoom);
                            this.Camera.transform.parent.localEulerAngles = new Vector3(25, 0, 0);
                            this.Camera.transform.localPosition = Vector3.up * shopY;
                            if (this.Camera.orthographic)
                            {
                                this.eulerAngles = new Vector3(0, mode == CameraMode.Ortographic45 ? 180 : 0, 0);
                                this.transform.eulerAngles = eulerAngles;
                            }
                            else
                            {
                                this.eulerAngles = Vector3.zero;
                                this.transform.eulerAngles = eulerAngles;
                            }
                            break;
                        case Page.Main:
                        case Page.Base:
                            // Main and Base bring back the pitch and yaw that ChangeMode sets for
                            // the current mode, with zero zoom and zero camera offset.
                            this.Camera.transform.localPosition = Vector3.zero;
                            SetZoom(0);
                            this.Camera.transform.parent.localEulerAngles = new Vector3(45, 0, 0);
                            if (this.Camera.orthographic)
                            {
                                this.eulerAngles = new Vector3(0, mode == CameraMode.Ortographic45 ? 135 : 0, 0);
                                this.transform.eulerAngles = eulerAngles;
                            }
                            else
                            {
                                this.eulerAngles = Vector3.zero;
                                this.transform.eulerAngles = eulerAngles;
                            }
                            break;
                    }
                    break;
                case Message.ToBattle:
                    // Adds rather than sets, so battles stack yaw: starting at 135 and picking -90
                    // gives 45.
                    this.eulerAngles += new Vector3(0, randomY.RandomElement(), 0);
                    this.transform.eulerAngles = eulerAngles;
                    break;
                case Message.Zoom:

                    float f = parameters.Get<float>(0);
                    SetZoom(f);
                    // ZoomPercent is sent only when f crosses 0.5. With zoom at 0.3, f of 0.7
                    // sends true and stores 0.7; a later f of 0.9 sends nothing and leaves zoom at
                    // 0.7.
                    if (f > 0.5f)
                    {
                        if (zoom <= 0.5f)
                        {
                            zoom = f;
                            Event(Message.ZoomPercent, true);
                        }
                    }
                    else
                    {
                        if (zoom > 0.5f)
                        {
                            zoom = f;
                            Event(Message.ZoomPercent, false);
                        }
                    }
                    break;
                case Message.SwitchCamera:
                    SwitchMode();
                    break;
            }
        }

        /// <summary>
        /// Stops the running zoom animation first, so only one zoom coroutine runs at a time; the
        /// coroutine type follows the camera's current projection.
        /// </summary>
        private void SetZoom(float percent)
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }

            if (this.Camera.orthographic)
            {
                coroutine = StartCoroutine(SetZoomOrtographic(percent));
            }
            else
            {
                coroutine = StartCoroutine(SetZoomPerspective(percent));
            }
        }

        private IEnumerator SetZoomOrtographic(float percent)
        {
            float target = this.zoomOrtographic.GetPercent(percent);
            // Lerps with factor deltaTime*2 each frame until within 0.01, then snaps to the
            // target; with 0.02 s frames the gap shrinks by 4 percent per frame.
            while (Mathf.Abs(this.zoomOrtographic.current - target) > 0.01f)
            {
                this.zoomOrtographic.current = Mathf.Lerp(this.zoomOrtographic.current, target, Time.deltaTime * 2);
                this.Camera.orthographicSize = this.zoomOrtographic.current;
                yield return null;
            }

            this.zoomOrtographic.current = target;
            this.Camera.orthographicSize = this.zoomOrtographic.current;
        }

        private IEnumerator SetZoomPerspective(float percent)
        {
            float target = this.zoomConstraints.GetPercent(percent);
            while (Mathf.Abs(this.zoomConstraints.current - target) > 0.01f)
            {
                this.zoomConstraints.current = Mathf.Lerp(this.zoomConstraints.current, target, Time.deltaTime * 2);
                this.Camera.transform.localPosition = new Vector3(0, 0, this.zoomConstraints.current);
                yield return null;
            }

            this.zoomConstraints.current = target;
            this.Camera.transform.localPosition = new Vector3(0, 0, this.zoomConstraints.GetPercent(percent));
        }
    }
}
