/*
 * A window whose GameObject is switched on or off directly by ShowWindowRequest messages.
 */
using UnityEngine;

namespace CyreLor.UI
{
    public class WindowCamera : Window
    {
        public override void Reaction(Message message, object[] parameters)
        {
            base.Reaction(message, parameters);

            switch (message)
            {
                case Message.ShowWindowRequest:
                    {
                        // The first bool sets activation directly. Show is bypassed, so onScreen,
                        // the window events and the sounds are not updated.
                        gameObject.SetActive(parameters.Get<bool>(0));
                        break;
                    }
            }
        }
    }
}
