/*
 * A confirmation dialog for leaving to another page. ApplyExitWindowData sets the caption and the
 * target page. ApplyWindowApply rebroadcasts the apply message with the target page and a true
 * flag, then hides the window, and ApplyWindowCancel only hides it. Every Show call moves the
 * window to the last sibling position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// The window apply exit class.
    /// </summary>
    public class WindowApplyExit : Window
    {

        #region Editor

        [SerializeField]
        private Text captionText;
        #endregion

        #region Components

        /// <summary>
        /// Target page sent on apply. It stays Page.Base until an ApplyExitWindowData message sets
        /// it.
        /// </summary>
        private Page windowAfterApply = Page.Base;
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
                return "[WindowApplyExit] " + name;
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
                case Message.ApplyExitWindowData:
                    {
                        captionText.text = parameters.Get<string>(0);
                        windowAfterApply = parameters.Get<Page>(0);
                        break;
                    }
                case Message.ApplyWindowApply:
                    {
                        // The rebroadcast below carries true, which this check skips. An echoed
                        // apply message therefore does not trigger the window again.
                        if(!parameters.Get<bool>(0))
                        {
                            Event(Message.ApplyWindowApply, windowAfterApply, true);
                            Show(false);
                        }
                        break;
                    }
                case Message.ApplyWindowCancel:
                    {
                        Show(false);
                        break;
                    }
            }
        }

        /// <summary>
        /// Show or hide window.
        /// </summary>
        /// <param name="show">If set to <c>true</c> show.</param>
        /// <param name="parameters">Parameters.</param>
        public override void Show(bool show, object[] parameters)
        {
            base.Show(show, parameters);
            // In Unity UI the last sibling draws on top, so the dialog covers the other windows
            // under the same parent.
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
            // Also unsubscribes from the UI sender directly, after the base removes the configured
            // senders.
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }
        #endregion
    }
}
