/*
 * Shows or hides a battle information label according to BattleInformation messages. A null text
 * hides the label, and any other text is shown. Init, Start and each message are logged with the
 * window name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class WindowBattleInformation : Window
    {
        [SerializeField]
        Text label;

        protected override void Init()
        {
            base.Init();
            Debug.LogFormat(this, "{0}: Init", name);
        }

        protected override void Start()
        {
            base.Start();
            Debug.LogFormat(this, "{0}: Start", name);
        }

        public override void Reaction(Message message, object[] parameters)
        {
            base.Reaction(message, parameters);
            switch(message)
            {
                case Message.BattleInformation:
                    {
                        string information = parameters.Get<string>(0);
                        // A null string hides the label object. An empty string still shows it.
                        if(information == null)
                        {
                            label.gameObject.SetActive(false);
                        }
                        else
                        {
                            label.gameObject.SetActive(true);
                            label.text = information;
                        }
                        Debug.LogFormat(this, "{0}: BattleInformation: {1}", name, information);
                        break;
                    }
            }
        }
    }
}
