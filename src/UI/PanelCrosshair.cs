/*
 * Crosshair overlay that appears while zoomed and shows an auto-shot countdown. It listens to both
 * the UI and Input senders. Start hides the panel and the timer, so nothing shows until a Zoom
 * message arrives. The zoom slider is seeded from the camera's zoom FOV only on the first zoom-in
 * and afterwards keeps its own value.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class PanelCrosshair : UIBase, ISubscriber
    {
        [SerializeField]
        private TextMeshProUGUI timerText;
        [SerializeField]
        private Slider timerImage;
        [SerializeField]
        private Slider zoomValue;

        /// <summary>
        /// Cleared after the first zoom-in, so the slider is seeded from the camera once per panel
        /// lifetime.
        /// </summary>
        private bool firstZoom = true;

        public virtual string Description
        {
            get { return "[PanelCrosshair] " + name; }
            set { name = value; }
        }

        #region Events

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Zoom:
                    {
                        // The same bool shows or hides the panel. Each Zoom also hides the timer
                        // until the next AutoShotTimer message.
                        gameObject.SetActive(parameters.Get<bool>(0));

                        if (timerImage != null)
                        {
                            timerImage.gameObject.SetActive(false);
                        }

                        if (parameters.Get<bool>(0) && zoomValue != null && firstZoom)
                        {
                            zoomValue.value = ExtensionsBase.Instance<IMainCamera>(StaticType.MainCamera).Effecter.ZoomFOV.Percent;
                            firstZoom = false;
                        }
                    }
                    break;
                case Message.AutoShotTimer:
                    {
                        Clamper timer = parameters.Get<Clamper>(0);

                        // The timer shows only while current is above 0 and not equal to Max. With
                        // a Max of 3, a current of 3 or 0 hides it, while 1.5 shows the text 1.50.
                        if (timer.current != timer.Max && timer.current > 0f)
                        {
                            if (timerImage != null)
                            {
                                timerImage.gameObject.SetActive(true);
                            }

                            if (timerText != null)
                            {
                                timerText.text = timer.current.Round(2).ToString("0.00");
                            }

                            if (timerImage != null)
                            {
                                timerImage.value = timer.Percent;
                            }
                        }
                        else
                        {
                            if (timerImage != null)
                            {
                                timerImage.gameObject.SetActive(false);
                            }
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        #endregion

        #region BaseInterface

        #endregion

        #region UnityEvents

        protected override void Awake()
        {
            base.Awake();

            // Subscribing in Awake, before Start deactivates the object, keeps Zoom messages
            // arriving while the panel is hidden.
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            ExtensionsBase.AddSubscriber(StaticType.Input, this);
        }

        private void Start()
        {
            gameObject.SetActive(false);

            if (timerImage != null)
            {
                timerImage.gameObject.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
            ExtensionsBase.RemoveSubscriber(StaticType.Input, this);
        }

        #endregion
    }
}
