/*
 * Waits for ProfileLoaded, then requests the Base page and, at the end of that frame, the Login
 * page through a shared coroutine runner.
 */
using CyreLor.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace CyreLor.PANZERS
{
    public class WindowLoadingScreen : Window
    {

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);
            switch (message)
            {
                    case Message.ProfileLoaded:
                        Event(Message.RequestPage, Page.Base);
                        StaticType.Coroutines.Instance<ICoroutines>().StartStaticCoroutine(this, Wait());
                        break;
            }
        }

        IEnumerator Wait()
        {
            // WaitForEndOfFrame makes the Login request arrive after the Base request made in the
            // same frame.
            yield return new WaitForEndOfFrame();
            Event(Message.RequestPage, Page.Login);
        }
    }

    
}
