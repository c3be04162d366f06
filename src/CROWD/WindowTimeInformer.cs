/*
 * Shows a short message and closes itself after a timeout. It reads a message, a colour and a time
 * from the show parameters. A time that is not positive falls back to showTimeByDefault. A SetPage
 * message for one of its pages, arriving while the window is open, runs the same setup again with
 * the new parameters.
 */
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    public class WindowTimeInformer : Window
    {
        [SerializeField]
        TextMeshProUGUI informerText;
        /// <summary>
        /// Seconds used when the parameters give no positive time. The inspector limits this value
        /// to the range 1 to 10.
        /// </summary>
        [SerializeField, Range(1, 10)]
        int showTimeByDefault = 2;

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            string message = parameters.Get<string>(0);
            Color color = parameters.Get<Color>(0);
            int time = parameters.Get<int>(0);

            if(informerText != null)
            {
                informerText.text = message.Translate();
            }
            informerText.color = color;
            // With time 0, Close gets showTimeByDefault, which is 2 unless changed. With time 5,
            // Close gets 5.
            this.Close((time > 0) ? time : showTimeByDefault);
        }

        public override void Reaction(Message message, object[] parameters)
        {
            base.Reaction(message, parameters);
            switch (message)
            {
                case Message.SetPage:
                    // Applies only while the window is on screen and the requested page is one of
                    // this window's pages. It then replaces the text and colour and calls Close
                    // again with the new timeout.
                    if(onScreen && pages.Contains(parameters.Get<Page>(0)))
                    {
                        AfterShow(parameters);
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
