/*
 * Runs an in-game command console drawn with Unity's immediate-mode GUI and toggled by openButton.
 * Awake registers the instance in StaticContainer, builds a lowercased list of command words from
 * the Cheat enum names and the serialized hint lists, and installs RealtimeDebug so log messages
 * come back through Reaction as history entries. Each OnGUI pass draws the history window and,
 * when the typed text is the start of known words, a hint window. Keys read in the history window
 * send the input, recall earlier commands with the arrows and complete words with Tab. A
 * recognised command is recorded and sent to subscribers as Message.Cheat with a float and a
 * string argument.
 */
using System.Collections.Generic;
using System.IO;

using UnityEngine;

namespace CyreLor.CONSOLE
{
    public class RealtimeConsole : MonoBehaviour, IConsole, IStatic, ISender, ISubscriber
    {
        [SerializeField]
        private bool debug = true;
        [SerializeField]
        private bool debugColored = true;
        [SerializeField]
        private bool dontDestroyOnLoad = true;
        /// <summary>
        /// InitCheats appends each entry's list to the command words, so these words appear as
        /// hints and resolve by their position in the combined list.
        /// </summary>
        [SerializeField]
        private Hint[] hints;

        /// <summary>
        /// Row height per hint: the hint window grows by this much for each matching word, on top
        /// of hintHeightAdditional.
        /// </summary>
        [SerializeField]
        private float hintHeight = 16.0f;
        [SerializeField]
        private float hintHeightAdditional = 25.0f;

        [SerializeField]
        private string version = "0.1";

        /// <summary>
        /// When false, AddHistory drops incoming log entries but still records typed commands.
        /// </summary>
        [SerializeField]
        private bool showLogsInConsole = true;

        /// <summary>
        /// When empty, InitDebug substitutes the product name plus ".log".
        /// </summary>
        [SerializeField]
        private string logFile = string.Empty;

        [SerializeField]
        private KeyCode openButton = KeyCode.BackQuote;

        /// <summary>
        /// Index into historyCheats for arrow-key recall. ResetValues parks it at Count, one past
        /// the last entry.
        /// </summary>
        private int currentHistoryId = 0;
        /// <summary>
        /// Index of the highlighted hint. It is -1 after the list is cleared, so the first Tab
        /// moves it to 0.
        /// </summary>
        private int currentHintId = 0;

        /// <summary>
        /// Number of history lines shown, recomputed in each Update from the screen height.
        /// </summary>
        private int historyCount = 20;

        private bool console = false;
        /// <summary>
        /// When true, Draw empties the hint list on each pass. Tab sets it to false so the list and
        /// the highlighted index survive until the next key.
        /// </summary>
        private bool currentHintsClear = true;

        private string currentCheat = string.Empty;

        private List<string> currentHints = new List<string>();
        private List<string> cheats = new List<string>();
        /// <summary>
        /// Every entry shown in the history window, both log entries and typed commands, in arrival
        /// order.
        /// </summary>
        private List<History> history = new List<History>();
        /// <summary>
        /// Only the typed commands, which is the pool the arrow keys cycle through.
        /// </summary>
        private List<History> historyCheats = new List<History>();

        private List<ISubscriber> subscribers = new List<ISubscriber>();

        /// <summary>
        /// Exposes the colored-debug flag that the Debug cheat toggles in UseCheat.
        /// </summary>
        public bool DebugOn { get { return debugColored; } }

        public string Description { get { return name; } set { name = value; } }

        /// <summary>
        /// Receives Message.Debug from RealtimeDebug, whose Event call passes the log type, the
        /// formatted message, the context object and the stack lines. Each one is turned into a log
        /// history entry.
        /// </summary>
        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.Debug:
                    AddHistory(parameters.Get<string>(0), false, true, parameters.Get<Object>(0), parameters.Get<string[]>(0));
                    break;
            }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                // A null list is replaced with an empty one before it is returned.
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }

                return subscribers;
            }
        }

        /// <summary>
        /// Duplicate subscriptions are ignored, so each subscriber gets an event once per Event
        /// call.
        /// </summary>
        public void AddSubscriber(ISubscriber subscriber)
        {
            if (subscribers.Contains(subscriber))
            {
                return;
            }

            subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            subscribers.Remove(subscriber);
        }

        /// <summary>
        /// Sends to subscribers in subscription order. UseCheat uses this to deliver Message.Cheat.
        /// </summary>
        public void Event(Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction(type, parameters);
            }
        }

        public bool IsEmpty => false;
        public StaticType StaticType => StaticType.Console;

        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        /// <summary>
        /// SaveInstance makes the console reachable through StaticContainer before InitDebug hands
        /// it to RealtimeDebug as the log subscriber.
        /// </summary>
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            SaveInstance();

            InitCheats();

            InitGUI();
            InitDebug();

            if (debug)
            {
                Debug.Log($"{name}{" awake!".FormatString("color:green")}", this);
            }
        }

        private void InitGUI()
        {
            // These settings change the shared GUIStyle.none. WindowHistory passes that style to
            // its label, so the history text is left-aligned and rich-text markup in it is
            // rendered.
            GUIStyle.none.alignment = TextAnchor.MiddleLeft;
            GUIStyle.none.richText = true;
        }

        private void InitCheats()
        {
            // The enum names come first, so a word's index in this list is the number
            // CheckForCheats casts back to Cheat.
            cheats = System.Enum.GetNames(typeof(Cheat)).ToList();

            if (hints != null)
            {
                for (int i = 0; i < hints.Length; i++)
                {
                    cheats.AddRange(hints[i].list);
                }
            }

            for (int i = 0; i < cheats.Count; i++)
            {
                // Lowercasing here matches the lowercased lookup in CheckForCheats and is what the
                // prefix test in CheckOnHints compares against.
                cheats[i] = cheats[i].ToLower();
            }
        }

        private void InitDebug()
        {
            if (logFile == string.Empty)
            {
                logFile = Application.productName + ".log";
            }

            string path = Application.persistentDataPath + Path.DirectorySeparatorChar + logFile;

            if (debug)
            {
                Debug.Log($"{name} fullPath: {path.FormatString("color:green")}", this);
            }

            // Nothing is installed when debug is false, and then no log entries reach Reaction.
            RealtimeDebug.Create(this, path, debug);
        }

        void OnDestroy()
        {
            DeleteInstance();
        }

        void Update()
        {
            if (Input.GetKeyDown(openButton))
            {
                Switch();
            }

            // Fits the history label to a quarter of the screen at 14 pixels per line. With
            // integer division, a screen 1080 pixels tall gives (270 - 48) / 14 + 1 = 16 lines.
            historyCount = (Screen.height / 4 - 48) / 14 + 1;
        }

        private void Switch()
        {
            console = !console;
            // Every open or close clears the input and parks history recall past the last command.
            ResetValues();
        }

        void OnGUI()
        {
            Draw();
        }

        /// <summary>
        /// Log entries (isDebug) go only to history and are skipped entirely when showLogsInConsole
        /// is false. Typed commands go to both history and historyCheats, and isOk marks whether
        /// they were recognised.
        /// </summary>
        private void AddHistory(string message, bool isOk, bool isDebug = false, Object context = null, string[] stack = null)
        {
            History h = null;

            if (isDebug)
            {
                if (!showLogsInConsole)
                {
                    return;
                }

                h = new HistoryLog(message, context, stack);
            }
            else
            {
                h = new HistoryCheat(message, isOk);
            }

            history.Add(h);

            if (!isDebug)
            {
                historyCheats.Add(h);
            }
        }

        private void ResetValues()
        {
            currentCheat = string.Empty;
            // An index of Count, one past the end, makes the next Up arrow land on the newest
            // command and the next Down wrap to the oldest.
            currentHistoryId = historyCheats.Count;
        }

        public void Draw()
        {
            if (!console)
            {
                return;
            }

            GUI.SetNextControlName("CheatWindow");

            // Window 0 spans the screen width minus margins and a quarter of the screen height
            // plus 35 pixels. WindowGUI draws its contents.
            GUI.Window(0, new Rect(5, 5, Screen.width - 10, Screen.height / 4 + 35), WindowGUI, new GUIContent("Realtime Console " + version));

            // The hint list is rebuilt from scratch on each pass unless the last key was Tab,
            // which keeps the list stable while cycling through it.
            if (currentHintsClear)
            {
                currentHints.Clear();
                currentHintId = -1;
            }

            CheckOnHints();

            if (currentHints.Count > 0)
            {
                // Window 1 sits just below the console and is sized to its rows. With the default
                // heights and three hints it is 25 + 16 × 3 = 73 pixels tall.
                GUI.Window(1, new Rect(15, Screen.height / 4 + 40, Screen.width / 8, hintHeightAdditional + hintHeight * currentHints.Count), WindowGUI, new GUIContent("HINTS"));
            }
        }

        /// <summary>
        /// Collects every command word that starts with the typed text. Words shorter than the text
        /// are skipped so Substring cannot run past their end, and words already listed are not
        /// added again.
        /// </summary>
        private void CheckOnHints()
        {
            if (currentCheat == string.Empty)
            {
                return;
            }

            for (int i = 0; i < cheats.Count; i++)
            {
                if (cheats[i].Length < currentCheat.Length)
                {
                    continue;
                }

                if (cheats[i].Substring(0, currentCheat.Length) == currentCheat && !currentHints.Contains(cheats[i]))
                {
                    currentHints.Add(cheats[i]);
                }
            }
        }

        /// <summary>
        /// Empty input is ignored. Otherwise the command runs, then the input and the recall index
        /// are reset.
        /// </summary>
        private void Check()
        {
            if (currentCheat == string.Empty)
            {
                return;
            }

            CheckForCheats(currentCheat);
            ResetValues();
        }

        private void WindowGUI(int id)
        {
            if (id == 0)
            {
                WindowHistory();
                return;
            }

            WindowHint();
        }

        /// <summary>
        /// Flattens the history into display lines: each entry's own line, followed by the lines
        /// its Stack(5) call returns.
        /// </summary>
        private List<string> GetHistoryLines()
        {
            List<string> lines = new List<string>();

            for (int i = 0; i < history.Count; i++)
            {
                lines.Add(history[i].HistoryString);
                lines.AddRange(history[i].Stack(5));
            }

            return lines;
        }


        private void WindowHistory()
        {
            string s = string.Empty;

            List<string> lines = GetHistoryLines();

            for (int i = lines.Count - Mathf.Min(lines.Count, historyCount); i < lines.Count; i++)
            {
                s += lines[i] + "\n";
            }

            GUI.Label(new Rect(5, 5, Screen.width - 20, Screen.height / 4), s.FormatString("color:white"), GUIStyle.none);

            GUI.SetNextControlName("Cheat");

            // The field writes back into currentCheat on every pass, which is how typed text
            // reaches CheckOnHints and Check.
            currentCheat = GUI.TextField(new Rect(5, Screen.height / 4, (Screen.width - 215), 30), currentCheat);

            GUI.SetNextControlName("Enter");

            if (GUI.Button(new Rect((Screen.width - 205), Screen.height / 4, 95, 30), "Send"))
            {
                Check();
            }

            if (GUI.Button(new Rect(Screen.width - 110, Screen.height / 4, 95, 30), "Close"))
            {
                Switch();
            }

            // Focus is forced onto the text field on every pass, so typing always goes into the
            // input.
            GUI.FocusControl("Cheat");

            CheckEvent(UnityEngine.Event.current);
        }

        private void WindowHint()
        {
            string s = string.Empty;

            for (int i = 0; i < currentHints.Count; i++)
            {
                string h = currentHints[i];

                if (i == currentHintId)
                {
                    h = h.FormatString("color:yellow");
                }

                s += h + "\n";
            }

            GUI.Label(new Rect(12.0f, 18.0f, Screen.width / 8, 8.0f + hintHeight * currentHints.Count + 5.0f), s);
        }

        /// <summary>
        /// Accepts both KeyDown events and events already marked Used, and ignores events with no
        /// key code. Any key turns hint clearing back on, and only Tab turns it off again after
        /// advancing the hint.
        /// </summary>
        private void CheckEvent(Event ev)
        {
            if (ev.type != EventType.KeyDown && ev.type != EventType.Used)
            {
                return;
            }

            if (ev.keyCode == KeyCode.None)
            {
                return;
            }

            currentHintsClear = true;

            if (ev.keyCode == KeyCode.Return)
            {
                Check();
            }

            if (ev.keyCode == KeyCode.UpArrow)
            {
                History(-1);
            }

            if (ev.keyCode == KeyCode.DownArrow)
            {
                History(1);
            }

            if (ev.keyCode == KeyCode.Tab)
            {
                Hints();
                currentHintsClear = false;
            }

            if (ev.keyCode == openButton)
            {
                Switch();
            }
        }

        /// <summary>
        /// Steps through typed commands with wrap-around and puts the chosen one in the input. With
        /// three commands, Down from index 2 wraps to 0 and Up from 0 wraps to 2.
        /// </summary>
        private void History(int dir)
        {
            if (historyCheats.Count == 0)
            {
                return;
            }

            currentHistoryId += dir;

            if (currentHistoryId > historyCheats.Count - 1)
            {
                currentHistoryId = 0;
            }

            if (currentHistoryId < 0)
            {
                currentHistoryId = historyCheats.Count - 1;
            }

            currentCheat = historyCheats[currentHistoryId].Message;
        }

        /// <summary>
        /// Advances the highlighted hint, wraps to 0 past the end, and copies the hint into the
        /// input.
        /// </summary>
        private void Hints()
        {
            if (currentHints.Count == 0)
            {
                return;
            }

            currentHintId++;

            if (currentHintId > currentHints.Count - 1)
            {
                currentHintId = 0;
            }

            if (currentHintId < 0)
            {
                currentHintId = 0;
            }

            currentCheat = currentHints[currentHintId];

            GUI.FocusControl("Cheat");

            // The focused TextEditor holds the field's own copy of the text. Writing the completed
            // word into it and moving to the end makes the field show the hint with the cursor
            // after it.
            TextEditor editor = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl);

            if (editor != null)
            {
                editor.text = currentCheat;
                editor.MoveTextEnd();
            }

            currentHintsClear = false;
        }

        /// <summary>
        /// Splits the input on spaces. The first token is the command. A second token becomes the
        /// float argument when it parses and the string argument otherwise; later tokens are
        /// ignored. For example, "cmd 5" gives p = 5 with s empty, and "cmd abc" gives p = 0 with s
        /// = "abc".
        /// </summary>
        private void CheckForCheats(string currentCheat)
        {
            string[] splits = currentCheat.Split(' ');

            string c = splits[0];

            float p = 0.0f;
            string s = string.Empty;

            if (splits.Length > 1)
            {
                if (!float.TryParse(splits[1], out p))
                {
                    s = splits[1];
                }
            }

            // IndexOf returns -1 for an unknown word, which Math.Max raises to 0 before the index
            // is cast to Cheat.
            Cheat cheat = (Cheat)System.Math.Max(0, cheats.IndexOf(c.ToLower()));

            if (cheat == CyreLor.CONSOLE.Cheat.Empty)
            {
                AddHistory(currentCheat, false);
                return;
            }

            // Recognised commands are recorded with isOk set to true before subscribers react.
            AddHistory(currentCheat, true);
            UseCheat(cheat, p, s);
        }

        private void UseCheat(Cheat cheatName, float value = 0.0f, string str = "")
        {
            if (cheatName == Cheat.Debug)
            {
                // The Debug cheat flips the flag read through DebugOn before the event goes out.
                debugColored = !debugColored;
            }

            if (debug)
            {
                Debug.Log($"Use cheat [{cheatName}]! Parameters [float:{value}; string:{str}]", this);
            }

            Event(Message.Cheat, cheatName, value, str);
        }
    }
}
