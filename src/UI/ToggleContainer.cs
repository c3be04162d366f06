/*
 * Ties a set of UI toggles to one saved index and broadcasts the selected index. ReInit finds the
 * toggles, puts them in this object's ToggleGroup and gives each ToggleReactor its index. Load
 * reads the saved index, clamps it and turns that toggle on. A toggle that is switched on calls
 * Select through its reactor. Select saves the index and sends the configured message with it to
 * subscribers such as the UI instance. Subclasses override Load, Save and SelectToggle to change
 * what is stored and sent.
 */
using CyreLor;
using System.Collections;
using UnityEngine;

namespace CyreLor.UI
{
    public class ToggleContainer : UIBase, ISender, ISubscriber
    {
        [SerializeField] private UnityEngine.UI.Toggle[] toggles;
        [SerializeField] private bool saveToPrefs = true;
        [SerializeField] protected SaveKey saveKey;
        [SerializeField] protected Message message = Message.None;

        /// <summary>
        /// Index of the selected toggle; Load keeps it between 0 and toggles.Length - 1.
        /// </summary>
        protected int current;
        /// <summary>
        /// Save slot for the index; created from saveKey on the first Load or Save unless a
        /// subclass has already set it.
        /// </summary>
        protected SaveParameter parameter;

        public virtual void Reaction(Message type, params object[] parameters)
        {

        }

        public string Description
        {
            get { return "[ToggleContainer] " + name; }
            set { name = value; }
        }


        private System.Collections.Generic.List<ISubscriber> subscribers = new System.Collections.Generic.List<ISubscriber>();

        public System.Collections.Generic.List<ISubscriber> Subscribers => subscribers;


        public void AddSubscriber (ISubscriber subscriber)
        {
            if (subscribers.Contains (subscriber))
                return;

            subscribers.Add (subscriber);
        }

        public void RemoveSubscriber (ISubscriber subscriber)
        {
            subscribers.Remove (subscriber);
        }

        public void Event (Message type, params object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
            {
                subscribers[i].Reaction (type, parameters);
            }
        }

        private IEnumerator LoadRoutine()
        {
            yield return new WaitForEndOfFrame ();
            Load ();
        }

        private void Start()
        {
            // UIBase also runs Start in edit mode; registration and setup happen only while
            // playing.
            if (!Application.isPlaying) return;
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
			AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
			AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
			ReInit();
		}

		public void ReInit(){

            // Falls back to the child toggles when none are assigned in the inspector.
            if (toggles == null || toggles.Length == 0) toggles = GetComponentsInChildren<UnityEngine.UI.Toggle>();
            for (var i = 0; i < toggles.Length; i++)
            {
				toggles [i].group = GetComponent<UnityEngine.UI.ToggleGroup> ();
                // Each toggle needs a ToggleReactor; its Index is the toggle's position in the
                // array.
                toggles[i].GetComponent<ToggleReactor>().Container = this;
                toggles[i].GetComponent<ToggleReactor>().Index = i;
            }
			Load ();
		}

        protected virtual void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber (StaticType.UI, this);
        }

        public void Select(int index)
        {
            if (toggles.Length == 0)
            {
                ColoredDebug.Log(name + " [set toggles to array]", this, "red");
                return;
            }
            // An index past the end is clamped to the last toggle; e.g. 5 with three toggles
            // becomes 2.
            if (index > toggles.Length - 1) index = toggles.Length - 1;

            // current changes only if that toggle is on; otherwise the previous index is saved and
            // sent again.
            if (toggles[index].isOn)
                current = index;

            Save();

            SelectToggle(current);
        }

        protected virtual void Load()
        {
            if (toggles.Length == 0)
            {
                return;
            }

            if (parameter == null) parameter = new SaveInt(saveKey, 0);

            current = (int)Saves.Get(parameter);

            // A saved 7 with four toggles becomes 3; a negative saved value becomes 0.
            if (current > toggles.Length - 1) current = toggles.Length - 1;

            if (current < 0) current = 0;

            // A toggle that is already on raises no change event when set, so Select is called
            // directly; otherwise setting isOn raises the toggle's change event.
            if (toggles[current].isOn)
            {
                Select(current);
            }
            else
            {
                toggles[current].isOn = true;
            }
        }

        protected virtual void Save()
        {
            if (parameter == null)
                parameter = new SaveInt(saveKey, current);
            else
                parameter.Value = current;

            Saves.Set(parameter);

        }

        protected virtual void SelectToggle(int index)
        {
            // Subscribers receive the message with the index as its only parameter.
            Event(message, index);
        }
    }
}
