/*
 * On ProfileLoaded, requests the Base page and then, after the end of the current frame, the Login
 * page, using the shared coroutine runner with this window as owner.
 */
using System.Collections.Generic;
using CyreLor.UI;
using UnityEngine;
using System.Collections;

namespace CyreLor.SNIPERDUEL
{
    public class WindowLoadingScreen : Window
    {
        #region Public methods overrides

        public override void Reaction(Message message, object[] parameters)
        {
            base.Reaction(message, parameters);

            switch (message)
            {
                case Message.ProfileLoaded:
                    Event(Message.RequestPage, Page.Base);
                    ExtensionsBase.Instance<ICoroutines>(StaticType.Coroutines).StartStaticCoroutine(this, Wait());
                    break;
            }
        }

        #endregion

        #region Private methods
        
        private IEnumerator Wait()
        {
            // Delays the second request so that Login follows Base rather than being requested in
            // the same call.
            yield return new WaitForEndOfFrame();
            
            Event(Message.RequestPage, Page.Login);
        }
        #endregion
    }
}
