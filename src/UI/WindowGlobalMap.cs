/*
 * A global map window. On ToMatchMaker it makes the start battle button non-interactable and asks
 * the UI for the Battle page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// The window global map.
    /// </summary>
    public class WindowGlobalMap : Window
    {
        #region Editor

        [SerializeField]
        private Button startBattleButton;
        #endregion

        #region ISubscriber
        public override void Reaction(Message message, object[] parameters)
        {
            base.Reaction(message, parameters);
            switch (message)
            {
                case Message.ToMatchMaker:
                    {
                        if (startBattleButton != null)
                        {
                            // Makes the start button non-interactable as soon as matchmaking
                            // starts, so a second click cannot send another request.
                            startBattleButton.interactable = false;
                        }
                        ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.Battle);
                        break;
                    }
            }
        }
        #endregion
    }
}
