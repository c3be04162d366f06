/*
 * Shows a warning caption on each ShowWarning message from the UI sender and hides it after the
 * given number of seconds. A new warning that arrives while one is showing stops the old timer and
 * starts the full length again with the new text. Awake subscribes and hides the panel, and Start
 * moves it to draw over its siblings.
 */
using System.Collections;

using TMPro;

using UnityEngine;

namespace CyreLor.UI
{
    public class PanelWarning : MonoBehaviour, ISubscriber
    {
        [SerializeField]
        RectTransform selfRect;
        [SerializeField]
        TextMeshProUGUI warningText;

        Coroutine showCoroutine;

        /// <summary>
        /// The first ShowWarning replaces these defaults. The length is in seconds.
        /// </summary>
        string caption = "Warning!";
        int length = 2;

        public virtual string Description
        {
            get { return "[PanelWarning] " + name; }
            set { name = value; }
        }

        #region Events

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.ShowWarning:
                    {
                        caption = parameters.Get<string>(0);
                        length = parameters.Get<int>(0);

                        if (warningText != null)
                        {
                            warningText.text = caption;
                        }

                        // A 2-second warning replaced after 1 second stays up for 2 more seconds
                        // from the moment of replacement, showing the new caption.
                        if (this.showCoroutine != null)
                        {
                            this.selfRect.gameObject.SetActive(false);
                            StopCoroutine(this.showCoroutine);
                        }
                        this.selfRect.gameObject.SetActive(true);
                        this.showCoroutine = StartCoroutine(OnShowNoSlotCaption());
                    }
                    break;

                default:
                    break;
            }
        }

        #endregion

        #region CoroutineMethods

        private IEnumerator OnShowNoSlotCaption()
        {
            // The length is read once, when the coroutine starts.
            yield return new WaitForSeconds(this.length);

            this.selfRect.gameObject.SetActive(false);
        }

        #endregion

        #region BaseInterface

        #endregion

        #region UnityEvents

        private void Awake()
        {
            ExtensionsBase.AddSubscriber(StaticType.UI, this);

            this.selfRect.gameObject.SetActive(false);
        }

        private void Start()
        {
            transform.SetAsLastSibling();
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

        #endregion
    }
}
