/*
 * Shows the kill count as text and hides itself while panels are hidden. It subscribes through
 * this.UI in Start, which returns early outside play mode.
 */
using TMPro;
using UnityEngine;

namespace CyreLor.UI
{
    public class PanelKills : UIBase, ISubscriber
    {
        [SerializeField]
        TextMeshProUGUI killsAmountText;

        public string Description
        {
            get { return "PanelKills"; }
            set { this.name = value; }
        }

        #region Events

        public void Reaction(Message type, params object[] parameters)
        {
            switch (type)
            {
                case Message.Kills:
                    // The int parameter is shown as it arrives, with no formatting.
                    killsAmountText.text = parameters.Get<int>(0).ToString();
                    break;

                case Message.HidePanels:
                    // A true value hides the panel and a false value shows it.
                    gameObject.SetActive(!parameters.Get<bool>(0));
                    break;

                default:
                    break;
            }
        }

        #endregion

        #region UnityEvents

        private void Start()
        {
            if (!Application.isPlaying)
                return;

            this.UI.AddSubscriber(this);

            // The panel activates itself after subscribing, overriding an inactive state set in
            // the scene.
            this.gameObject.SetActive(true);
        }

        private void OnDestroy()
        {
            if (this.UI != null)
            { 
                this.UI.RemoveSubscriber(this);
            }
        }

        #endregion
    }
}
