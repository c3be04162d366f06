/*
 * Shows the remaining time from Timer messages and hides itself while panels are hidden. It
 * subscribes to the UI sender in Start and makes itself visible there.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CyreLor.UI
{
    public class PanelTimer : UIBase, ISubscriber
    {
        [SerializeField]
        TextMeshProUGUI timer;

        public string Description
        {
            get { return "PanelTimer"; }
            set { this.name = value; }
        }

        #region Events

        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.Timer:
                    {
                        // A negative count is clamped to 0 before ToTime formats it, so -3
                        // displays the same text as 0.
                        string result = (Mathf.Max(0, parameters.Get<int>(0))).ToTime();

                        this.timer.text = result;
                    }
                    break;

                case Message.HidePanels:
                    {
                        // A true value hides the panel and a false value shows it.
                        gameObject.SetActive(!parameters.Get<bool>(0));

                    }
                    break;

                default:
                    break;
            }
        }

        #endregion

        #region UnityEvents

        private void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.UI, this);

            gameObject.SetActive(true);
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

        #endregion
    }
}
