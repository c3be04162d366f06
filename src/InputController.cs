/*
 * Polls Unity input every frame and turns it into Button and Axis messages sent through Event.
 * Start must run before Update because it caches button names, axis names and axis integer values
 * from the inspector arrays, so AddAxises and AddButtons reach those caches only when called
 * before Start. For each axis, a desktop value and a touch value from the right half of the screen
 * are kept in separate dictionaries, and the one with the larger magnitude is sent. Mouse and
 * touch look both pass through a once-per-frame weighted smoothing buffer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class InputController : StaticBehaviour, IInput
    {
        private static InputController instance = null;

        [SerializeField] bool debug = true;
        [SerializeField] bool sendAimer = true;
        [SerializeField] bool smoothMouseMove = true;
        [SerializeField] int mouseLookSmoothSteps = 10;
        [SerializeField] float mouseLookSmoothWeight = 0.5f;
        [SerializeField] Axis[] axisesEnums;
        [SerializeField] ButtonKey[] buttonsEnums;
        [SerializeField] Rect rectInput;
        [SerializeField] bool axisAsDictionary = false;
        private List<Vector2> mouseLookSmoothBuffer = new List<Vector2>();
        private Vector2 mouseLookSmoothMove;
        private Vector2 currentMouseLook;
        private int lastMouseLookFrame;
        private bool mouseLookInvert;
        private bool mouseLookAcceleration;
        private Dictionary<Axis, float> desktopDictionary = new Dictionary<Axis, float>();
        private Dictionary<Axis, float> mobileDictionary = new Dictionary<Axis, float>();
        private Dictionary<int, float> resultDictionary = new Dictionary<int, float>();
        private string[] axises;
        private string[] buttons;
        private int[] axisesInt;

        #region IStatic implementation

        public override StaticType StaticType => StaticType.Input;

        #endregion

        /// <summary>
        /// Frame time scaled to a 60 fps frame: 1 at 60 fps, 2 at 30 fps.
        /// </summary>
        public float Delta => Time.deltaTime * 60f;

        public void AddAxises(Axis[] axises)
        {
            axisesEnums = axises;
        }

        public void AddButtons(ButtonKey[] buttons)
        {
            buttonsEnums = buttons;
        }

        #region MonoBehaviour
        protected override void Awake()
        {
            base.Awake();

            // The touch look area is the right half of the screen: at 1920x1080 it spans x 960 to
            // 1920 over the full height. It replaces the inspector value and is set only once.
            rectInput = new Rect(Screen.width / 2, 0, Screen.width / 2, Screen.height);
        }

        // Start is called before the first frame update
        void Start()
        {
            //User input
            buttons = new string[buttonsEnums.Length];
            for (int i = 0; i < buttonsEnums.Length; i++)
            {
                buttons[i] = buttonsEnums[i].ToString();
            }

            axises = new string[axisesEnums.Length];
            for (int i = 0; i < axisesEnums.Length; i++)
            {
                axises[i] = axisesEnums[i].ToString();
            }

            axisesInt = new int[axisesEnums.Length];
            for (int i = 0; i < axisesEnums.Length; i++)
            {
                axisesInt[i] = (int)axisesEnums[i];
            }

            Input.multiTouchEnabled = true;
        }

        // Update is called once per frame
        void Update()
        {
            ButtonsUpdate();

            // With no axes configured, mouse and touch look are not processed either.
            if (axisesEnums.Length > 0)
            {
                AxisesUpdate();
            }

            // Aiming is sent every frame, but only in battle with a main camera present, and it
            // carries the camera's point.
            if (sendAimer && StaticType.SceneManager.Instance<ISceneManager>().InBattle && StaticType.MainCamera.Exists())
            {
                Event(Message.Aiming, StaticType.MainCamera.Instance<IMainCamera>().PointFromCamera);
            }
        }

        #endregion

        #region methods

        private void MouseUpdate()
        {
            Vector2 mouseMove = Vector2.zero;

            if (smoothMouseMove)
            {
                // Smoothing takes raw values and leaves all filtering to GetSmoothLook.
                mouseMove = GetSmoothLook(Input.GetAxisRaw(Axis.Mouse_X.ToString()), Input.GetAxisRaw(Axis.Mouse_Y.ToString()));
            }
            else
            {
                mouseMove.Set(Input.GetAxis(Axis.Mouse_X.ToString()), Input.GetAxis(Axis.Mouse_Y.ToString()));
            }

            desktopDictionary[Axis.Mouse_X] = mouseMove.x;
            desktopDictionary[Axis.Mouse_Y] = mouseMove.y;
        }


        public void ButtonDown(int button)
        {
            // Lets on-screen controls send presses by index into buttonsEnums; an index out of
            // range throws.
            Event(Message.Button, buttonsEnums[button], ButtonMode.Down);
        }

        public void ButtonUp(int button)
        {
            Event(Message.Button, buttonsEnums[button], ButtonMode.Up);
        }

        private void MobileInput()
        {
            if (Input.touchCount > 0)
            {
                bool touchInScreen = false;
                foreach (Touch touch in Input.touches)
                {
                    if (!rectInput.Contains(touch.position))
                    {
                        continue;
                    }

                    touchInScreen = true;
                    // Pixel deltas are scaled by 0.02, so a 50 by 10 pixel move becomes 1 and 0.2
                    // before smoothing.
                    var sens = 0.02f;
                    var vel = touch.deltaPosition * sens;

                    // Only the first touch in the area is computed each frame; later touches in
                    // the same frame get the cached value from GetSmoothLook.
                    var mouseMove = GetSmoothLook(vel.x, vel.y);
                    mobileDictionary[Axis.Mouse_X] = mouseMove.x;
                    mobileDictionary[Axis.Mouse_Y] = mouseMove.y;
                }

                // When every touch is outside the area, touch look is zeroed so the last value
                // does not persist.
                if (!touchInScreen)
                {
                    mobileDictionary[Axis.Mouse_X] = 0;
                    mobileDictionary[Axis.Mouse_Y] = 0;
                }
            }
            else
            {
                mobileDictionary[Axis.Mouse_X] = 0;
                mobileDictionary[Axis.Mouse_Y] = 0;
            }
        }

        private void AxisesUpdate()
        {
            for (int i = 0; i < axises.Length; i++)
            {
                string axisID = axises[i];
                var axisValue = 0f;
                Axis axis = axisesEnums[i];

                if (Application.isMobilePlatform)
                {
                    // On mobile the mouse axes are never written to the desktop dictionary, so
                    // they read as 0 below.
                    if (axis == Axis.Mouse_X || axis == Axis.Mouse_Y)
                    {
                        continue;
                    }
                }

                axisValue = Input.GetAxis(axisID);

                if (debug)
                {
                    Debug.LogFormat("Send axis: {0}=>{1}", axis, axisValue);
                }

                desktopDictionary[axis] = axisValue;
            }

            if (!Application.isMobilePlatform)
            {
                MouseUpdate();
            }

            MobileInput();

            for (int i = 0; i < axisesEnums.Length; i++)
            {
                var axis = axisesEnums[i];
                float desktopValue = 0;
                if (!desktopDictionary.TryGetValue(axis, out desktopValue))
                {
                    desktopValue = 0;
                }

                float mobileValue = 0;
                if (!mobileDictionary.TryGetValue(axis, out mobileValue))
                {
                    mobileValue = 0;
                }

                // The larger magnitude wins and ties go to the touch value: desktop 0.3 against
                // touch -0.8 sends -0.8.
                float fianalValue = Mathf.Abs(desktopValue) > Mathf.Abs(mobileValue) ? desktopValue : mobileValue;
                
                if (axisAsDictionary)
                {
                    // One dictionary keyed by the axis's integer value is reused across frames and
                    // sent once after the loop.
                    resultDictionary[axisesInt[i]] = fianalValue;
                }
                else
                {
                    Event(Message.Axis, axis, fianalValue);
                }
            }

            if (axisAsDictionary)
            {
                Event(Message.Axis, resultDictionary);
            }
        }

        protected virtual Vector2 GetSmoothLook(float x, float y)
        {
            // Calls in the same frame share one result, so the buffer grows by at most one entry
            // per frame.
            if (lastMouseLookFrame == Time.frameCount)
            {
                return currentMouseLook;
            }

            lastMouseLookFrame = Time.frameCount;

            mouseLookSmoothMove.x = x * Time.timeScale;
            mouseLookSmoothMove.y = y * Time.timeScale;

            // Inspector values are clamped here: steps to 1..20 and weight to 0..1.
            mouseLookSmoothSteps = Mathf.Clamp(mouseLookSmoothSteps, 1, 20);
            mouseLookSmoothWeight = Mathf.Clamp01(mouseLookSmoothWeight);
            // Trimmed before adding, so the buffer holds at most steps + 1 entries.
            while (mouseLookSmoothBuffer.Count > mouseLookSmoothSteps)
            {
                mouseLookSmoothBuffer.RemoveAt(0);
            }

            mouseLookSmoothBuffer.Add(mouseLookSmoothMove);
            float weight = 1;
            Vector2 allMove = Vector2.zero;
            float count = 0;

            // Walks from the newest entry down to index 1, and each older entry's weight is
            // multiplied by smoothWeight / Delta. At 60 fps with weight 0.5 and entries a
            // (newest), b and c, a counts 1 and b counts 0.5, c at index 0 is not summed, and the
            // result is (a + 0.5b) / 1.5. With only one entry the loop does not run and the result
            // is zero.
            for (int i = mouseLookSmoothBuffer.Count - 1; i > 0; i--)
            {
                allMove += mouseLookSmoothBuffer[i] * weight;
                count += 1 * weight;
                weight *= mouseLookSmoothWeight / Delta;
            }

            count = Mathf.Max(1, count);
            if (count != 0)
            {
                currentMouseLook = allMove / count;
            }

            return currentMouseLook;
        }

        private void ButtonsUpdate()
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                string buttonID = buttons[i];
                ButtonKey button = buttonsEnums[i];

                if (Application.isMobilePlatform)
                {
                    // On mobile, Fire1 and Fire2 are left to ButtonDown and ButtonUp.
                    if (button == ButtonKey.Fire1 || button == ButtonKey.Fire2)
                    {
                        continue;
                    }
                }

                // On the frame a button goes down, Down and then Press are both sent. Press
                // repeats on every held frame, and Up follows on release.
                if (Input.GetButtonDown(buttonID))
                {
                    if (debug)
                    {
                        Debug.Log(name + " ButtonsUpdate: " + button + "; " + ButtonMode.Down, this);
                    }

                    Event(Message.Button, button, ButtonMode.Down);
                }

                if (Input.GetButton(buttonID))
                {
                    if (debug)
                    {
                        Debug.Log(name + " ButtonsUpdate: " + button + "; " + ButtonMode.Press, this);
                    }

                    Event(Message.Button, button, ButtonMode.Press);
                }

                if (Input.GetButtonUp(buttonID))
                {
                    if (debug)
                    {
                        Debug.Log(name + " ButtonsUpdate: " + button + "; " + ButtonMode.Up, this);
                    }

                    Event(Message.Button, button, ButtonMode.Up);
                }
            }
        }
        #endregion
    }
}
