/*
 * Top-down rig camera driven by touch on mobile and by mouse elsewhere. Each frame Update rebuilds
 * an active screen rectangle and handles single drags (yaw, tilt or height steps), pinch or scroll
 * zoom along the camera's local z, and two-finger or two-button panning. A release that ends no
 * gesture is raycast, and Cube or Field hits are reported to the UI. The flags inMove, inZoom,
 * zoomInProcess and checkInput are shared between these steps so that a gesture is not also read
 * as a tap.
 */
using System.Collections;
using UnityEngine;

namespace CyreLor
{
    public class FixedCamera : MonoBehaviour, ISubscriber
    {
        #region INTERFACE REALIZATIONS

        /// <summary>
        /// When true, vertical drags tilt swipeTransform. When false, a large vertical drag steps
        /// the rig one unit up or down instead.
        /// </summary>
        public bool SwipeRotate
        {
            get
            {
                return swipeRotate;
            }

            set
            {
                swipeRotate = value;
            }
        }

        #region INTERFACE PROPERTIES
        public string Description { get; set; }
        #endregion
        #region INTERFACE METHOD REALIZATIONS

        /// <summary>
        /// Held right or left arrow buttons step the rig one unit up or down through the movement
        /// coroutine.
        /// </summary>
        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Button:

                    if (parameters.Get<ButtonMode>() == ButtonMode.Hold)
                    {
                        switch (parameters.Get<ButtonKey>())
                        {
                            case ButtonKey.RightArrow:
                                Move(1);
                                break;

                            case ButtonKey.LeftArrow:
                                Move(-1);
                                break;

                            default:
                                break;
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        #endregion

        #endregion


        #region MOVEMENT

        [SerializeField]
        private float movementSpeed = 50f;
        [SerializeField]
        private float zoomSpeed = 50f;
        [SerializeField]
        private Clamper zoomConstraints = new Clamper(20f, 20f, 90f);

        [SerializeField]
        private Transform swipeTransform;
        [SerializeField]
        private new Camera camera;
        [SerializeField]
        private float upSpeed = 10f;
        [SerializeField]
        private float rotationSpeed = 10f;
        [SerializeField]
        private float swipeSpeed = 10f;
        [SerializeField]
        private Clamper swipeConstraints = new Clamper(20f, 40f, 70f);

        [SerializeField]
        private bool inMove = false;
        [SerializeField]
        private bool inZoom = false;

        /// <summary>
        /// Active input area, rebuilt each frame in Update. Touches and clicks outside it are
        /// ignored for rotation and taps.
        /// </summary>
        private Rect rect;
        private float oldDistance = 0;

        #endregion


        #region RAYCAST

        [SerializeField]
        private float cast = 250f;
        /// <summary>
        /// With the default of 0 the raycast matches no layer, so only layers chosen in the
        /// Inspector can be hit.
        /// </summary>
        [SerializeField]
        private LayerMask mask = 0;

        private Ray ray;
        private RaycastHit hit;

        #endregion


        #region PRIVATE

        private Coroutine moveCoroutine;
        private Vector2 position = Vector2.zero;
        private Vector2 oldMousePosition;
        /// <summary>
        /// Cleared by any drag, pan or pinch, and set back to true by GetRotation only when no drag
        /// is in progress. This keeps the release that ends a gesture from counting as a tap.
        /// </summary>
        [SerializeField]
        private bool checkInput = true;
        [SerializeField]
        private bool swipeRotate = true;
        /// <summary>
        /// True while a pinch passes the zoom threshold. It is set only in the mobile branch, where
        /// it suppresses panning for that frame.
        /// </summary>
        private bool zoomInProcess = false;

        #region UNITY METHODS

        private void Start()
        {
            StaticType.Input.AddSubscriber(this);

            SetZoom(zoomConstraints.current);

            Input.multiTouchEnabled = true;
        }
        private void OnDestroy()
        {
            StaticType.Input.RemoveSubscriber(this);
        }

        private void Update()
        {
            // Integer division, then the rectangle drops a sixth of the width on each side and an
            // eighth of the height at the bottom. At 1920×1080 it covers x 320–1600 and y
            // 135–1080.
            float width = Screen.width / 6;
            float height = Screen.height / 8;
            rect = new Rect(width, height, Screen.width - width * 2, Screen.height - height);
                                                    
            // Order matters: rotation and zoom update the flags first, panning is skipped while a
            // pinch zooms, and the tap check runs last and only if no gesture cleared checkInput.
            GetRotation();
            GetZoom();

            if (!zoomInProcess)
            {
                GetMovement();
            }

            if (checkInput)
            {
                CheckInput();
            }
        }

        #endregion


        #region INFO

        private bool GetMovement()
        {
            if (Application.isMobilePlatform)
            {
                if (Input.touchCount == 2)
                {
                    checkInput = false;

                    inMove = true;

                    Touch first = Input.touches[0];
                    Touch second = Input.touches[1];

                    // Averaging both finger deltas and negating them makes the ground follow the
                    // fingers, so dragging right moves the rig left.
                    Vector2 move = -(first.deltaPosition + second.deltaPosition) / 2f;

                    Vector3 direction = new Vector3(move.x, 0, move.y);
                    Move(direction);

                    return true;
                }
            }
            else if (Input.GetMouseButton(0) && Input.GetMouseButton(1))
            {
                checkInput = false;

                inMove = true;

                Vector3 direction = new Vector3(Input.GetAxis("Mouse_X"), 0, Input.GetAxis("Mouse_Y"));
                Move(direction * 50);

                return true;
            }
            
            return true;
        }
        private void Move(Vector3 direction)
        {
            // The direction follows the camera's orientation, and its y is zeroed afterwards, so
            // tilt does not change the rig's height.
            Vector3 move = camera.transform.TransformDirection(direction) * Time.deltaTime * movementSpeed;
            // The factor is 2 when zoomConstraints.Percent is 0 and 1 when it is 1, so panning
            // speed changes with zoom.
            move *= (1-0.5f*zoomConstraints.Percent) * 2;
            move.y = 0f;
            transform.position += move;
        }

        private void GetRotation()
        {
            if (Application.isMobilePlatform)
            {
                if (Input.touchCount == 1)
                {
                    Touch one = Input.touches[0];
                    if (rect.Contains(one.position))
                    {
                        if (CheckRotateAndMovement(one.deltaPosition))
                        {
                            inMove = true;
                            checkInput = false;
                        }
                    }
                    else return;
                }
                else if (inMove)
                {
                    // A drag has just ended: clear it but keep checkInput off this frame, so
                    // lifting the finger is not taken as a tap.
                    inMove = false;
                    checkInput = false;
                }
                else
                {
                    checkInput = true;
                }
            }
            else
            {
                Vector2 current = Input.mousePosition;

                if (rect.Contains(current) == false)
                {
                    // Resetting here avoids a jump in delta when the pointer re-enters the
                    // rectangle.
                    oldMousePosition = current;
                    return;
                }

                // Left button alone rotates; left and right together are panning, which
                // GetMovement handles.
                if (Input.GetMouseButton(0) && Input.GetMouseButton(1) == false)
                {
                    Vector2 delta = current - oldMousePosition;
                    
                    if (CheckRotateAndMovement(delta))
                    {
                        inMove = true;
                        checkInput = false;
                    }
                }
                else if (inMove)
                {
                    // A drag or pan ends on left release, and checkInput stays off in that frame
                    // so CheckInput does not treat the release as a click.
                    if (Input.GetMouseButtonUp(0))
                    {
                        inMove = false;
                    }

                    checkInput = false;
                }
                else
                {
                    checkInput = true;
                }

                oldMousePosition = current;
            }
        }
        private void GetZoom()
        {
            if (Application.isMobilePlatform)
            {
                if (Input.touchCount == 2)
                {
                    checkInput = false;

                    Touch first = Input.touches[0];
                    Touch second = Input.touches[1];
                    
                    float distance = Vector2.Distance(first.position, second.position);

                    // On the first frame of a pinch the old distance equals the current one, so
                    // delta starts at 0 and the zoom does not jump.
                    if(inZoom == false)
                    {
                        oldDistance = distance;
                    }
                       
                    float delta = (distance - oldDistance);
                    
                    inZoom = true;

                    zoomInProcess = CheckZoom(delta);

                    oldDistance = distance;
                }
                else
                {
                    inZoom = false;
                }
            }
            else
            {
                // One scroll notch of 1 becomes 50, which is above the threshold of 15 in
                // CheckZoom.
                if (CheckZoom(Input.mouseScrollDelta.y * 50))
                {
                    inZoom = true;
                }
            }
        }

        private bool CheckZoom(float delta)
        {
            // Deltas under 15 pixels are ignored. Otherwise, with delta 50, a 0.016 s frame and
            // zoomSpeed 50, the requested value moves by 40 before zoomConstraints.Set takes it.
            if (Mathf.Abs(delta) < 15f) return false;

            zoomConstraints.Set(zoomConstraints.current + delta * Time.deltaTime * zoomSpeed);
            SetZoom(zoomConstraints.current);
            return true;
        }
        private void SetZoom(float value)
        {
            Vector3 localPosition = camera.transform.localPosition;
            localPosition.z = value;
            camera.transform.localPosition = localPosition;
        }
        private void SetSwipe(float angle)
        {
            Vector3 localEulerAngles = swipeTransform.localEulerAngles;
            localEulerAngles.x = angle;
            swipeTransform.localEulerAngles = localEulerAngles;
        }

        private bool CheckRotateAndMovement(Vector2 delta)
        {
            // Movements under 0.1 pixels return false and leave the gesture flags alone; any
            // larger delta returns true.
            if (delta.magnitude < 0.1f) return false;

            // The dominant axis decides: a mostly horizontal drag yaws the rig, and a mostly
            // vertical one tilts or steps it.
            if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            {
                Vector3 localEulerAngles = transform.localEulerAngles;
                localEulerAngles.y += delta.x * Time.deltaTime * rotationSpeed;
                transform.localEulerAngles = localEulerAngles;
            }
            else
            {
                if (swipeRotate)
                {
                    swipeConstraints.Set(swipeConstraints.current + delta.y * Time.deltaTime * swipeSpeed);
                    SetSwipe(swipeConstraints.current);
                } else
                {
                    // A step needs more than an eighth of the screen height in one frame, e.g. 135
                    // pixels at 1080.
                    if (delta.y > Screen.height / 8)
                    {
                        Move(1);
                    }
                    if (delta.y < -(Screen.height / 8))
                    {
                        Move(-1);
                    }
                }
            }
            return true;
        }

        private void Move(int direction)
        {
            // Only one step runs at a time; requests made while it moves are dropped.
            if (moveCoroutine == null)
            {
                moveCoroutine = StartCoroutine(MoveCoroutine(direction));
            }
        }

        private IEnumerator MoveCoroutine(int direction)
        {
            Vector3 localPostion = transform.localPosition;
            if (direction < 0 && localPostion.y < 1)//1 - грунт
            {
                moveCoroutine = null;
                yield break;
            }

            Vector3 target = localPostion + Vector3.up * direction;
            while (Vector3.Distance(localPostion, target) > 0.05f)
            {
                // Each frame covers a fixed share of the remaining gap, upSpeed × deltaTime, e.g.
                // 10 × 0.016 = 0.16, so the motion slows near the target.
                localPostion = Vector3.Slerp(localPostion, target, upSpeed * Time.deltaTime);
                transform.localPosition = localPostion;

                yield return null;
            }

            // Snapping removes the last gap of under 0.05. The UI is told of the step only after
            // it completes.
            transform.localPosition = target;

            moveCoroutine = null;

            StaticType.UI.Reaction(Message.Movement, direction);
        }
        #endregion


        #region CHECK RAYCAST

        private void CheckInput()
        {
            bool check = false;

            if (Application.isMobilePlatform)
            {
                if (Input.touchCount == 1)
                {
                    Touch one = Input.touches[0];
                    if (one.phase == TouchPhase.Ended)
                    {
                        check = true;
                        position = one.position;
                    }
                }
            }
            else
            {
                if (Input.GetMouseButtonUp(0))
                {
                    position = Input.mousePosition;
                    check = true;
                }
            }

            if (check)
            {
                if (rect.Contains(position) == false)
                {
                    return;
                }

                ray = camera.ScreenPointToRay(position);
                if (Physics.Raycast(ray, out hit, cast, mask))
                {
                    // Only objects tagged Cube or Field are reported, along with the hit point and
                    // the collider's GameObject.
                    if (hit.transform.CompareTag("Cube") || hit.transform.CompareTag("Field"))
                    {
                        StaticType.UI.Reaction(Message.Hit, hit.point, hit.collider.gameObject);
                    }
                }
            }
        }

        #endregion

        #endregion

        private void OnDrawGizmos()
        {
            Debug.DrawLine(ray.origin, hit.point, Color.yellow);
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(hit.point, 0.15f);
        }
    }
}
