// Stand-in for the Unity player itself (the part the project lacks): a fresh world, the frame loop in Unity's order, and the player's text commands.
//
// Public API (example/ and tests/):
//   Host.Reset() / Host.Reset(persistentDataPath)  a fresh world: no objects, time 0, input clear, first scene "Main" (a builder may name another), Random seed 0,
//                                                   default logger, persistentDataPath (and PlayerPrefs) from GAME_PERSISTENT_DATA or the given folder.
//   Host.Frame() / Host.Frames(n) / Host.Wait(s)    run one frame, n frames, or frames until s seconds (unscaled) have passed.
//   Host.Execute(command) -> text                   one player command (click, drag, key, hold, release, axis, type, wait, show, quit); returns what it prints.
//                                                   `type` goes to the IMGUI text field that holds keyboard focus, else to the focused input field.
//   Host.Run(input, output)                         the prompt loop: "> ", a command per line, until quit, end of input or Application.Quit().
//   Host.Find(path)                                 an object by its path from a root ("UIMain/Canvas/Window"), inactive ones included.
//                                                   "Name#n" in a path (as in click/show) is the n-th (from 0) of siblings that share the name.
//   Host.OpenedUrls                                 the URLs passed to Application.OpenURL.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        private const string Help = "commands: click <path> | drag <from path> <to path> | key <KeyCode> | hold <KeyCode> | release <KeyCode> | axis <name> <value> | type <text> | wait <seconds> | show <path> | quit";

        // The input field that `type` writes into (set by clicking it or by Select).
        internal static Selectable s_Focused;
        private static bool s_Quit;

        public static IReadOnlyList<string> OpenedUrls => Application.s_OpenedUrls;

        public static void Reset() => Reset(null);

        public static void Reset(string persistentDataPath)
        {
            World.Reset();
            Scheduler.Reset();
            Resources.Reset();
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            SceneManager.BuildScenes = new[] { "Main" };
            // Seed 0 makes every reset replay the same Random sequence, unlike a Unity player,
            // which starts Random from a different seed on each launch.
            Random.InitState(0);
            Debug.Reset();
            Application.Reset(persistentDataPath);
            PlayerPrefs.Reset();
            Screen.Reset();
            QualitySettings.Reset();
            Physics.Reset();
            EventSystem.Reset();
            GUIStyle.Reset();
            GUI.Reset();
            s_Focused = null;
            s_Quit = false;
        }

        // ---- frames ----
        public static void Frame()
        {
            SceneManager.ProcessPending();
            Time.Advance();
            World.RunStarts();

            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1E-05f)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixed = true;
                try
                {
                    World.Broadcast("FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                    Scheduler.Resume(Coroutine.Wait.Fixed);
                }
                finally
                {
                    Time.s_InFixed = false;
                }
                World.RunStarts();
            }

            World.Broadcast("Update");
            NavMeshAgent.StepAll(Time.deltaTime);
            Scheduler.Resume(Coroutine.Wait.NextFrame);
            Scheduler.RunTimers();
            World.Broadcast("LateUpdate");
            GUI.Pass(Input.FirstDown());
            Scheduler.Resume(Coroutine.Wait.EndOfFrame);
            World.FlushDestroyQueue();
            World.Compact();
            Input.EndFrame();
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        // Frames until the time has passed on the unscaled clock (so a paused game, timeScale 0, still advances).
        public static void Wait(float seconds)
        {
            int n = Math.Max(1, (int)Math.Ceiling(seconds / Time.FrameStep - 1E-4));
            Frames(n);
        }

        public static GameObject Find(string path) => string.IsNullOrEmpty(path) ? null : World.FindPath(path, false);

        // ---- commands ----
        public static string Execute(string command)
        {
            command = (command ?? string.Empty).Trim();
            if (command.Length == 0) return string.Empty;
            int space = command.IndexOf(' ');
            string verb = (space < 0 ? command : command.Substring(0, space)).ToLowerInvariant();
            string rest = space < 0 ? string.Empty : command.Substring(space + 1).Trim();
            switch (verb)
            {
                case "click": return Click(rest);
                case "drag": return Drag(rest);
                case "key": return Key(rest, 0);
                case "hold": return Key(rest, 1);
                case "release": return Key(rest, 2);
                case "axis": return Axis(rest);
                case "type": return TypeText(rest);
                case "wait":
                    if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float s) || s < 0f) return "wait <seconds>";
                    Wait(s);
                    return string.Empty;
                case "show": return Show(rest);
                case "quit":
                case "exit":
                    s_Quit = true;
                    return string.Empty;
                default: return Help;
            }
        }

        public static void Run(TextReader input, TextWriter output)
        {
            s_Quit = false;
            Frame();
            while (!s_Quit && !Application.s_QuitRequested)
            {
                output.Write("> ");
                output.Flush();
                string line = input.ReadLine();
                if (line == null) break;
                int before = Time.frameCount;
                string result = Execute(line);
                if (!string.IsNullOrEmpty(result)) output.WriteLine(result);
                output.Flush();
                if (s_Quit) break;
                if (Time.frameCount == before) Frame();
            }
            output.Flush();
        }

        // An object for a command: found by path, active in the hierarchy.
        private static GameObject Target(string path, out string error)
        {
            error = null;
            if (string.IsNullOrEmpty(path)) { error = "no object path given"; return null; }
            GameObject go = Find(path);
            if (go == null) { error = "not found: " + path; return null; }
            if (!go.activeInHierarchy) { error = "inactive: " + path; return null; }
            return go;
        }

        // Unity's ExecuteEvents.ExecuteHierarchy: the nearest object (itself or a parent) with an active, enabled handler gets the event.
        private static GameObject Send<T>(GameObject start, Action<T> call) where T : class, IEventSystemHandler
        {
            for (Transform t = start.transform; t != null; t = t.parent)
            {
                var handlers = new List<T>();
                foreach (var c in t.gameObject.GetComponents<T>())
                    if (!(c is Behaviour b) || b.isActiveAndEnabled) handlers.Add(c);
                if (handlers.Count == 0) continue;
                foreach (var h in handlers)
                {
                    try { call(h); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                return t.gameObject;
            }
            return null;
        }

        private static PointerEventData Pointer(GameObject go)
        {
            var ped = new PointerEventData(EventSystem.current)
            {
                button = PointerEventData.InputButton.Left,
                pointerId = -1,
                clickCount = 1,
                pointerEnter = go,
                eligibleForClick = true,
            };
            return ped;
        }

        private static string Click(string path)
        {
            GameObject go = Target(path, out string error);
            if (go == null) return error;
            PointerEventData ped = Pointer(go);
            // The press is a finger on the screen: one touch while the press handlers run.
            Input.s_Touches.Add(new Touch { position = Input.mousePosition, phase = TouchPhase.Began });
            GameObject pressed = Send<IPointerDownHandler>(go, h => h.OnPointerDown(ped));
            Input.s_Touches.Clear();
            ped.pointerPress = pressed ?? FindHandler<IPointerClickHandler>(go);
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(ped));
            GameObject clicked = go.activeInHierarchy ? Send<IPointerClickHandler>(go, h => h.OnPointerClick(ped)) : null;
            // A click on a collider is also a mouse press on it (OnMouseDown).
            var collider = go.GetComponent<Collider>();
            if (collider != null && collider.enabled && go.activeInHierarchy)
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    if (Messages.Call(mb, "OnMouseDown")) clicked = go;
            // ...and the mouse moves over it (a frame), then its left button goes down (a frame) and up (the last frame).
            if (collider != null && collider.enabled && Camera.main != null)
            {
                Input.mousePosition = Camera.main.WorldToScreenPoint(collider.bounds.center);
                Frame();
                Input.Tap(KeyCode.Mouse0);
                Frame();
                clicked = go;
            }
            foreach (var c in go.GetComponents<Selectable>())
                if (c is ITextInput && c.isActiveAndEnabled && c.IsInteractable()) { s_Focused = c; EventSystem.current?.SetSelectedGameObject(go); }
            Frame();
            // A handler may have destroyed the object it ran on (a page set replaced): it was still clicked.
            return (object)pressed == null && (object)clicked == null && s_Focused != (object)go.GetComponent<Selectable>() ? "nothing to click at " + path : string.Empty;
        }

        private static GameObject FindHandler<T>(GameObject start) where T : class
        {
            for (Transform t = start.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() != null) return t.gameObject;
            return null;
        }

        private static string Drag(string rest)
        {
            string[] parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2) return "drag <from path> <to path>";
            GameObject from = Target(parts[0], out string error);
            if (from == null) return error;
            GameObject to = Target(parts[1], out error);
            if (to == null) return error;

            PointerEventData ped = Pointer(from);
            ped.pointerPress = Send<IPointerDownHandler>(from, h => h.OnPointerDown(ped)) ?? from;
            // Unity takes pointerDrag only from an IDragHandler on the pressed object or a parent,
            // and sends it OnInitializePotentialDrag on the press; here a begin-drag handler or
            // the object itself is used when no drag handler exists, and no potential-drag event
            // is sent.
            ped.pointerDrag = FindHandler<IDragHandler>(from) ?? FindHandler<IBeginDragHandler>(from) ?? from;
            Frame();

            ped.eligibleForClick = false;
            ped.dragging = true;
            Send<IBeginDragHandler>(ped.pointerDrag, h => h.OnBeginDrag(ped));
            Frame();

            ped.pointerEnter = to;
            ped.delta = Vector2.one;
            if (ped.pointerDrag.activeInHierarchy) Send<IDragHandler>(ped.pointerDrag, h => h.OnDrag(ped));
            Frame();

            if (ped.pointerPress != null && ped.pointerPress.activeInHierarchy) Send<IPointerUpHandler>(ped.pointerPress, h => h.OnPointerUp(ped));
            if (to != null && to.activeInHierarchy) Send<IDropHandler>(to, h => h.OnDrop(ped));
            ped.dragging = false;
            if (ped.pointerDrag != null && ped.pointerDrag.activeInHierarchy) Send<IEndDragHandler>(ped.pointerDrag, h => h.OnEndDrag(ped));
            Frame();
            return string.Empty;
        }

        // mode 0: pressed this frame and released the next; 1: held; 2: released.
        private static string Key(string name, int mode)
        {
            if (string.IsNullOrEmpty(name)) return (mode == 0 ? "key" : mode == 1 ? "hold" : "release") + " <KeyCode>";
            if (Input.TryKey(name, out KeyCode key))
            {
                if (mode == 0) Input.Tap(key); else if (mode == 1) Input.Press(key); else Input.Release(key);
            }
            else
            {
                // Not a key: a virtual button of that name (Input.GetButton).
                if (mode == 0) Input.TapButton(name); else if (mode == 1) Input.PressButton(name); else Input.ReleaseButton(name);
            }
            Frame();
            return string.Empty;
        }

        private static string Axis(string rest)
        {
            string[] parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2 || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float v)) return "axis <name> <value>";
            Input.SetAxis(parts[0], v);
            Frame();
            return string.Empty;
        }

        private static string TypeText(string text)
        {
            if (GUI.s_Focused)
            {
                GUI.s_Typed += text;
                Frame();
                return string.Empty;
            }
            if (s_Focused == null || !s_Focused.isActiveAndEnabled || !(s_Focused is ITextInput input)) return "no input field is focused (click one first)";
            input.TypeText(text);
            Frame();
            return string.Empty;
        }

        // ---- show ----
        private static string Show(string path)
        {
            if (string.IsNullOrEmpty(path)) return "show <path>";
            GameObject go = Find(path);
            if (go == null) return "not found: " + path;
            var sb = new StringBuilder();
            Describe(go, 0, sb);
            return sb.ToString().TrimEnd('\n', '\r');
        }

        private static void Describe(GameObject go, int depth, StringBuilder sb)
        {
            sb.Append(' ', depth * 2).Append(go.name);
            if (!go.activeSelf) sb.Append(" [inactive]");
            foreach (var c in go.GetComponents<Component>())
            {
                string state = State(c);
                if (state == null) continue;
                sb.Append(' ').Append(state);
                if (c is Behaviour b && !b.enabled) sb.Append("(disabled)");
            }
            sb.Append('\n');
            foreach (Transform child in go.transform) Describe(child.gameObject, depth + 1, sb);
        }

        private static string Quote(string s) => "\"" + (s ?? string.Empty).Replace("\r", "").Replace("\n", "\\n") + "\"";

        private static string State(Component c)
        {
            string F(float v) => v.ToString("0.###", CultureInfo.InvariantCulture);
            switch (c)
            {
                case Text t: return Quote(t.text);
                case TMPro.TMP_Text t: return Quote(t.text);
                case Button b: return b.IsInteractable() ? "Button" : "Button(not interactable)";
                case Toggle t: return "Toggle(" + (t.isOn ? "on" : "off") + (t.IsInteractable() ? "" : ", not interactable") + ")";
                case Slider s: return "Slider(" + F(s.value) + " of " + F(s.minValue) + ".." + F(s.maxValue) + ")";
                case InputField f: return "InputField(" + Quote(f.text) + ")";
                case TMPro.TMP_InputField f: return "InputField(" + Quote(f.text) + ")";
                case Dropdown d: return "Dropdown(" + d.value + (d.value < d.options.Count ? ": " + Quote(d.options[d.value].text) : "") + ")";
                case TMPro.TMP_Dropdown d: return "Dropdown(" + d.value + (d.value < d.options.Count ? ": " + Quote(d.options[d.value].text) : "") + ")";
                case Image i: return "Image(" + (i.sprite != null ? i.sprite.name : "no sprite") + (i.fillAmount < 1f ? ", fill " + F(i.fillAmount) : "") + (i.color.a < 1f ? ", alpha " + F(i.color.a) : "") + ")";
                case ParticleSystem p: return p.isPlaying ? "ParticleSystem(playing)" : "ParticleSystem(stopped)";
                case LineRenderer l: return "LineRenderer(" + l.positionCount + " points" + (l.enabled ? "" : ", disabled") + ")";
                case SkinnedMeshRenderer r when r.sharedMesh != null: return "SkinnedMeshRenderer(mesh " + r.sharedMesh.name + ")";
                case Renderer r when r.sharedMaterial != null && r.sharedMaterial.mainTexture != null: return r.GetType().Name + "(" + r.sharedMaterial.mainTexture.name + ")";
                case AudioSource a: return "AudioSource(" + (a.clip != null ? a.clip.name : "no clip") + (a.isPlaying ? ", playing" : "") + ", volume " + F(a.volume) + ")";
                default: return GUI.s_Drawn.TryGetValue(c, out List<string> drawn) ? "GUI(" + string.Join(", ", drawn.ConvertAll(Quote)) + ")" : null;
            }
        }
    }
}
