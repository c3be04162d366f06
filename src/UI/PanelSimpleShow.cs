/*
 * Shows a captioned panel on ShowSimplePanel messages and hides it after a delay, on request, or
 * through the close button. A positive length starts a coroutine that hides the panel after that
 * many seconds, while zero or less shows it with no timer. The close button hides the panel at
 * once, or through a ping-pong scale tween when withTween is set. Awake subscribes and hides the
 * panel, so it starts hidden.
 */
using System.Collections;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class PanelSimpleShow : MonoBehaviour, ISubscriber
    {
        [SerializeField]
        private RectTransform selfRect;
        [SerializeField]
        private Button buttonClose;
        [SerializeField]
        private bool withTween;

        [SerializeField]
        TextMeshProUGUI caption;

        Coroutine showCoroutine;

        [Range(1,10)]
        [SerializeField]
        private int defaultShowTime = 10;

        /// <summary>
        /// Seconds the current showing lasts, taken from each message. WaitForSeconds is built as
        /// soon as StartCoroutine runs, so a later change to this value does not alter a wait that
        /// is already running.
        /// </summary>
        int length = 10;

        public virtual string Description
        {
            get { return "[PanelSimpleShow] " + name; }
            set { name = value; }
        }

        #region Events

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.ShowSimplePanel:
                    {
                        string description = parameters.Get<string>(0);
                        // An empty caption keeps the previous text.
                        if (!description.IsNullOrEmpty() && caption != null)
                        {
                            caption.text = description;
                        }

                        // A true bool means hide only. The length is then not read, and any
                        // running timer keeps going.
                        if (parameters.Get<bool>(0))
                        {
                            HidePanel();
                            return;
                        }

                        length = parameters.Get<int>(0);

                        // For zero or less, any pending hide is cancelled and the panel stays open
                        // until something else hides it.
                        if (length <= 0)
                        {
                            if (this.showCoroutine != null)
                            {
                                StopCoroutine(this.showCoroutine);
                                this.showCoroutine = null;
                            }
                            this.selfRect.gameObject.SetActive(true);
                        }
                        else
                        {
                            // An active timer is stopped and restarted, so the new length counts
                            // from now. A 5-second show that arrives 3 seconds into a 10-second
                            // one closes 5 seconds later.
                            if (this.showCoroutine != null)
                            {
                                HidePanel();
                                StopCoroutine(this.showCoroutine);
                            }
                            this.selfRect.gameObject.SetActive(true);
                            this.showCoroutine = StartCoroutine(OnShowNoSlotCaption());
                        }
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
            yield return new WaitForSeconds(length);

            this.HidePanel();
        }

        #endregion

        #region BaseInterface

        #endregion

        #region UnityEvents

        private void Awake()
        {
            ExtensionsBase.AddSubscriber(StaticType.UI, this);

            HidePanel();
            if (buttonClose != null && !withTween)
            {
                buttonClose.onClick.AddListener(HidePanel);
            }
            else if (buttonClose != null)
            {
                buttonClose.onClick.AddListener(TweenButtonClose);
            }
        }

        private void TweenButtonClose()
        {
            if (buttonClose != null)
            {
                buttonClose.transform.TweenScale(HidePanel, TweenMode.PingPong);
            }
        }

        public void HidePanel()
        {
            // Only selfRect's object is hidden, and this component stays subscribed so it can show
            // the panel again.
            this.selfRect.gameObject.SetActive(false);
        }

        private void Start()
        {
            // Moving to the last sibling makes the panel draw over the other children of its
            // parent.
            transform.SetAsLastSibling();
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

        #endregion
    }
}
