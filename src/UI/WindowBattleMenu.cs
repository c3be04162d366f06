/*
 * An in-battle pause menu. EndPause and ExitMenuReturn send LockCursor with true and hide the
 * menu. ToBase and ToExit send ApplyExitWindow with a translated caption and a target page, Base
 * or None, and then hide. Initialize registers the window with the UI sender and adds the UI
 * instance as a subscriber. Awake and every Show move it to the last sibling so it draws above its
 * siblings.
 */
using UnityEngine;

namespace CyreLor.UI
{
    /// <summary>
    /// The window battle menu.
    /// </summary>
    public class WindowBattleMenu : Window
    {
        #region Components

        bool isToBase;
        #endregion

        #region System
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                return "[WindowBattleMenu] " + name;
            }
            set
            {
                name = value;
            }
        }
        #endregion

        #region ISubscriber

        /// <summary>
        /// Reaction to specified message
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="parameters">Parameters.</param>
        public override void Reaction(Message type, object[] parameters)
        {
            base.Reaction(type, parameters);
            switch (type)
            {
                case Message.EndPause:
                    {
                        Debug.Log("[WindowBattleMenu] EndPause command!");
                        // Tells subscribers to lock the cursor again as the menu closes and play
                        // resumes.
                        Event(Message.LockCursor, true);
                        Hide();
                        break;
                    }

                case Message.ExitMenuReturn:
                    {
                        Debug.Log("[WindowBattleMenu] Exit Menu Return command!");
                        Event(Message.LockCursor, true);
                        Hide();
                        break;
                    }

                case Message.BattleMenuToBase:
                    {
                        Debug.Log("[WindowBattleMenu] To Base command!");
                        // Parameters: the caption, true, then Page.Base. The exit case below sends
                        // only the caption and Page.None.
                        Event(Message.ApplyExitWindow, "iToBaseCaption".Translate().ToString(), true, Page.Base);
                        Hide();
                        break;
                    }

                case Message.BattleMenuToExit:
                    {
                        Debug.Log("[WindowBattleMenu] To Exit command!");
                        Event(Message.ApplyExitWindow, "iExitCaption".Translate().ToString(), Page.None);
                        Hide();
                        break;
                    }
            }
        }

        protected override void Start()
        {
            base.Start();
            Initialize();
        }

        /// <summary>
        /// Initialize window.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // Registers the window with the UI sender and adds the UI instance as a subscriber, so
            // the ApplyExitWindow and LockCursor events reach the UI.
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
        }
        void Awake()
        {
            // Moves the menu to the last sibling when it loads, so it draws above the other
            // children.
            this.transform.SetAsLastSibling();
        }
        /// <summary>
        /// Hide this instance.
        /// </summary>
        void Hide()
        {
            // Passes an empty array, so AfterHide receives no parameters.
            Show(false, new object[0]);
        }
        /// <summary>
        /// Show or hide window.
        /// </summary>
        /// <param name="show">If set to <c>true</c> show.</param>
        /// <param name="parameters">Parameters.</param>
        public override void Show(bool show, object[] parameters)
        {
            base.Show(show, parameters);
            transform.SetAsLastSibling();
        }
        #endregion

        #region Mono

        /// <summary>
        /// OnDestroy is called for the destroyed object.
        /// </summary>
        protected override void OnDestroy()
        {
            Debug.Log(name + " OnDestroy", this);
            base.OnDestroy();
            // Removes the direct UI registration made in Initialize.
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

        #endregion
    }
}
