/*
 * Shows a translated announcement for a fixed time and then hides it, driven by Annoncement
 * messages. Besides the base subscriptions, Init subscribes the window to the Master sender in
 * play mode. A new announcement cancels the running timer and starts the display over.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class WindowAnnoncement : Window, ISubscriber
    {
        [SerializeField]
        private TextMeshProUGUI label;

        /// <summary>
        /// Seconds an announcement stays visible.
        /// </summary>
        [SerializeField]
        private float time = 3f;

        private Coroutine showRoutine;

        #region Properties

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                return "[WindowAnnoncement] " + name;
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
            switch(type)
            {
                case Message.Annoncement:
                    {
                        Show(parameters.Get<string>(0));
                        break;
                    }
            }
        }
        private void Show(string text)
        {
            // If an announcement is still pending, its coroutine is stopped and the window hidden.
            // The next Show(true) then passes the onScreen check and runs AfterShow again.
            if(showRoutine != null)
            {
                StopCoroutine(showRoutine);
                Show(false);
            }
            Show(true);
            showRoutine = StartCoroutine(ShowRoutine(time, text));
        }
        IEnumerator ShowRoutine(float t, string text)
        {
            // The label is set before the wait, so the text is visible for the whole period.
            label.text = text.Translate();
            yield return new WaitForSeconds(t);
            Show(false);
        }
        #endregion
        protected override void Init()
        {
            base.Init();
            if (Application.isPlaying)
            {
                ExtensionsBase.AddSubscriber(StaticType.Master, this);
            }
        }

    }
}
