/*
 * When the profile finishes loading, this window requests the Base page.
 */
using UnityEngine;

namespace CyreLor.CRAFT
{
    public class WindowLoadingScreen : UI.Window
    {
        #region MonoBehaviour

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);
            if (message == Message.ProfileLoaded)
            {
                Event(Message.RequestPage, global::CyreLor.Page.Base);
            }
        }

        #endregion
    }
}
