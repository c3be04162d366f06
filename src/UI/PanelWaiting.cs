/*
 * Waiting-room panel for network matchmaking, driven by UI and net-event messages. Start
 * subscribes to both senders and hides the panel and its timer. JoinRoom shows the panel,
 * Connected and Disconnected refresh the player count from the connector, PrepareToStartBattle
 * shows the countdown, and StartBattle hides everything.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class PanelWaiting : MonoBehaviour, ISubscriber
    {
        [SerializeField]
        Text count;
        [SerializeField]
        Text timer;
        [SerializeField]
        GameObject timerPanel;

        public string Description
        {
            get { return "[PanelWaiting] " + name; }
            set { name = value; }
        }

        #region Events

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Connected:
                case Message.Disconnected:
                    // The count is read from the connector rather than from the message, so both
                    // messages can share one handler.
                    count.text = ExtensionsBase.Instance<IConnector>(StaticType.Connector).PlayersCount.ToString();
                    break;

                case Message.JoinRoom:
                    Debug.LogError("ToMatchMaker: enable");
                    this.gameObject.SetActive(true);
                    break;

                case Message.NetMessageReceive:
                    {
                        switch (parameters.Get<NetEvent>(0))
                        {
                            case NetEvent.PrepareToStartBattle:
                                // The same int is logged and shown as the timer text.
                                Debug.LogWarning("PrepareToStartBattle: " + parameters.Get<int>(0));
                                timerPanel.SetActive(true);
                                this.timer.text = parameters.Get<int>(0).ToString();
                                break;

                            case NetEvent.StartBattle:
                                {
                                    gameObject.SetActive(false);
                                    timerPanel.SetActive(false);
                                }
                                break;

                            default:
                                break;
                        }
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
            ExtensionsBase.AddSubscriber(StaticType.NetEventsDispatcher, this);

            // Start runs only while the object is active, so it must begin active in the scene for
            // these subscriptions to be made. It then stays subscribed while hidden.
            this.gameObject.SetActive(false);
            timerPanel.SetActive(false);
            Debug.LogError("ToMatchMaker: disable", this);
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
            ExtensionsBase.RemoveSubscriber(StaticType.NetEventsDispatcher, this);
        }

        private void OnEnable()
        {
        }

        #endregion
    }
}
