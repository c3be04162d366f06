// Stand-in for UnityEngine's Input (keys, buttons, axes and mouse buttons set by the host's commands; the held left button is a finger), KeyCode, Touch and Cursor.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39,
        LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263,
        Keypad8 = 264, Keypad9 = 265, KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269,
        KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        F13 = 294, F14 = 295, F15 = 296,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, LeftCommand = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329,
        JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        internal static void Reset() { visible = true; lockState = CursorLockMode.None; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> releaseNext = new HashSet<KeyCode>();
        private static readonly HashSet<string> buttonsHeld = new HashSet<string>();
        private static readonly HashSet<string> buttonsDown = new HashSet<string>();
        private static readonly HashSet<string> buttonsUp = new HashSet<string>();
        private static readonly HashSet<string> buttonsReleaseNext = new HashSet<string>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly List<Touch> s_Touches = new List<Touch>();

        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); releaseNext.Clear();
            buttonsHeld.Clear(); buttonsDown.Clear(); buttonsUp.Clear(); buttonsReleaseNext.Clear();
            axes.Clear();
            s_Touches.Clear();
            mousePosition = Vector3.zero;
            lastMousePosition = Vector3.zero;
            mouseScrollDelta = Vector2.zero;
            multiTouchEnabled = true;
            Cursor.Reset();
        }

        // ---- driven by the host ----
        internal static void Press(KeyCode key)
        {
            if (!held.Contains(key)) { held.Add(key); down.Add(key); }
        }
        internal static void Release(KeyCode key)
        {
            if (held.Remove(key)) up.Add(key);
        }
        // Down this frame, released at the end of the next one.
        internal static void Tap(KeyCode key) { Press(key); releaseNext.Add(key); }

        internal static void PressButton(string name)
        {
            if (buttonsHeld.Add(name)) buttonsDown.Add(name);
        }
        internal static void ReleaseButton(string name)
        {
            if (buttonsHeld.Remove(name)) buttonsUp.Add(name);
        }
        internal static void TapButton(string name) { PressButton(name); buttonsReleaseNext.Add(name); }

        internal static void SetAxis(string name, float value) { axes[name] = value; }

        // End of frame: Down/Up last one frame; tapped keys are released (their Up shows next frame).
        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
            foreach (var k in releaseNext) Release(k);
            releaseNext.Clear();
            foreach (var b in buttonsReleaseNext) ReleaseButton(b);
            buttonsReleaseNext.Clear();
            mouseScrollDelta = Vector2.zero;
            // The mouse moves by the project's mouse axes (Mouse_X, Mouse_Y), ten pixels a unit a
            // frame, within the screen.
            lastMousePosition = mousePosition;
            mousePosition = new Vector3(Mathf.Clamp(mousePosition.x + GetAxisRaw("Mouse_X") * 10f, 0f, Screen.width),
                Mathf.Clamp(mousePosition.y + GetAxisRaw("Mouse_Y") * 10f, 0f, Screen.height));
        }

        // ---- keys ----
        internal static KeyCode FirstDown()
        {
            foreach (var k in down) return k;
            return KeyCode.None;
        }
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// An unknown key name makes these three return false in this stub, where Unity throws
        /// ArgumentException for a key name it does not know.
        /// </summary>
        public static bool GetKey(string name) => TryKey(name, out KeyCode k) && GetKey(k);
        public static bool GetKeyDown(string name) => TryKey(name, out KeyCode k) && GetKeyDown(k);
        public static bool GetKeyUp(string name) => TryKey(name, out KeyCode k) && GetKeyUp(k);

        internal static bool TryKey(string name, out KeyCode key)
        {
            key = KeyCode.None;
            if (string.IsNullOrEmpty(name)) return false;
            switch (name.ToLowerInvariant())
            {
                case "space": key = KeyCode.Space; return true;
                case "enter": case "return": key = KeyCode.Return; return true;
                case "escape": key = KeyCode.Escape; return true;
                case "up": key = KeyCode.UpArrow; return true;
                case "down": key = KeyCode.DownArrow; return true;
                case "left": key = KeyCode.LeftArrow; return true;
                case "right": key = KeyCode.RightArrow; return true;
                case "left shift": key = KeyCode.LeftShift; return true;
                case "left ctrl": key = KeyCode.LeftControl; return true;
                case "left alt": key = KeyCode.LeftAlt; return true;
                case "tab": key = KeyCode.Tab; return true;
                case "backspace": key = KeyCode.Backspace; return true;
                case "mouse 0": key = KeyCode.Mouse0; return true;
                case "mouse 1": key = KeyCode.Mouse1; return true;
                case "mouse 2": key = KeyCode.Mouse2; return true;
            }
            if (name.Length == 1 && char.IsLetter(name[0])) { key = (KeyCode)char.ToLowerInvariant(name[0]); return true; }
            if (name.Length == 1 && char.IsDigit(name[0])) { key = KeyCode.Alpha0 + (name[0] - '0'); return true; }
            if (name.StartsWith("[") && name.EndsWith("]") && name.Length == 3 && char.IsDigit(name[1])) { key = KeyCode.Keypad0 + (name[1] - '0'); return true; }
            if (Enum.TryParse(name, true, out KeyCode parsed) && !int.TryParse(name, out _)) { key = parsed; return true; }
            return false;
        }

        // ---- virtual buttons: set by name, or the keys of Unity's default input settings ----
        private static KeyCode[] ButtonKeys(string name)
        {
            switch (name)
            {
                case "Fire1": return new[] { KeyCode.LeftControl, KeyCode.Mouse0 };
                case "Fire2": return new[] { KeyCode.LeftAlt, KeyCode.Mouse1 };
                case "Fire3": return new[] { KeyCode.LeftShift, KeyCode.Mouse2 };
                case "Jump": return new[] { KeyCode.Space };
                case "Submit": return new[] { KeyCode.Return, KeyCode.KeypadEnter };
                case "Cancel": return new[] { KeyCode.Escape };
                // The project's own buttons named after a key ("Tab", "F8", "LeftArrow") read that key.
                default: return TryKey(name, out KeyCode key) ? new[] { key } : Array.Empty<KeyCode>();
            }
        }
        /// <summary>
        /// A button name that was never set, is not one of the six default buttons and is not a key
        /// name gives false in this stub, where Unity throws ArgumentException for a button missing
        /// from the input settings; the Down and Up forms below behave the same.
        /// </summary>
        public static bool GetButton(string buttonName)
        {
            if (buttonsHeld.Contains(buttonName)) return true;
            foreach (var k in ButtonKeys(buttonName)) if (held.Contains(k)) return true;
            return false;
        }
        public static bool GetButtonDown(string buttonName)
        {
            if (buttonsDown.Contains(buttonName)) return true;
            foreach (var k in ButtonKeys(buttonName)) if (down.Contains(k)) return true;
            return false;
        }
        public static bool GetButtonUp(string buttonName)
        {
            if (buttonsUp.Contains(buttonName)) return true;
            foreach (var k in ButtonKeys(buttonName)) if (up.Contains(k)) return true;
            return false;
        }

        // ---- axes: the value last set by the host's `axis` command; Horizontal/Vertical also follow the arrow and WASD keys ----
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
        public static float GetAxisRaw(string axisName)
        {
            if (axes.TryGetValue(axisName, out float v)) return v;
            if (axisName == "Horizontal") return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
            if (axisName == "Vertical") return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
            // An axis that was never set and is neither Horizontal nor Vertical reads 0 in this
            // stub, where Unity throws ArgumentException for an axis not in the input settings.
            return 0f;
        }

        // ---- mouse and touch ----
        public static Vector3 mousePosition { get; internal set; }
        private static Vector3 lastMousePosition;
        public static Vector2 mouseScrollDelta { get; internal set; }
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        public static bool multiTouchEnabled { get; set; } = true;
        // The screen is a touch screen: the left button held is one finger on it (Began the frame
        // it goes down, Ended the frame it comes up) that follows the mouse, and a press on a view
        // is a tap.
        private static List<Touch> Touches()
        {
            if (s_Touches.Count > 0 || !(held.Contains(KeyCode.Mouse0) || up.Contains(KeyCode.Mouse0))) return s_Touches;
            Vector2 delta = down.Contains(KeyCode.Mouse0) ? Vector2.zero : (Vector2)(mousePosition - lastMousePosition);
            TouchPhase phase = down.Contains(KeyCode.Mouse0) ? TouchPhase.Began : up.Contains(KeyCode.Mouse0) ? TouchPhase.Ended
                : delta != Vector2.zero ? TouchPhase.Moved : TouchPhase.Stationary;
            return new List<Touch> { new Touch { position = mousePosition, deltaPosition = delta, phase = phase } };
        }
        public static int touchCount => Touches().Count;
        public static Touch[] touches => Touches().ToArray();
        public static Touch GetTouch(int index) => Touches()[index];
    }
}
