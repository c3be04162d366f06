/*
 * A confirmation window with an exit button and an optional cancel button. Each button plays a
 * ping-pong scale tween on itself before acting. Exit either quits the application, when goToPage
 * is Page.Window, or sends the UI the hangar, result-phase and page-request messages. Cancel hides
 * the window and sets cancelPage.
 */
using CyreLor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.CROWD
{
    public class WindowExit : Window
    {
        /// <summary> Кнопка закриття плашки. </summary> 
        [SerializeField]
        private Button exitButton;

        [SerializeField]
        private Button cancelButton;

        [SerializeField]
        private Page goToPage;
        [SerializeField]
        private Page cancelPage;

        public override void Reaction(Message message, object[] parameters)
        {
            // While the window is already on screen, further messages are ignored, so a repeated
            // request does not show it again.
            if (onScreen == true) return;
            base.Reaction(message, parameters);
        }

        protected override void Awake()
        {
            base.Awake();

            exitButton.onClick.AddListener(OnTweenExitGame);

            // cancelButton is optional; without it the window offers only the exit action.
            if (cancelButton != default)
                cancelButton.onClick.AddListener(OnTweenCancelGame);
        }

        private void OnTweenExitGame()
        {
            if (goToPage == Page.Window)
                exitButton.gameObject.transform.TweenScale(OnExitGame, TweenMode.PingPong, 1);
            else
                exitButton.gameObject.transform.TweenScale(OnClickToPage, TweenMode.PingPong, 1);
        }

        private void OnTweenCancelGame()
        {
            cancelButton.gameObject.transform.TweenScale(OnReturnGame, TweenMode.PingPong, 1);
        }

        private void OnReturnGame()
        {
            // The window is hidden before the page change is announced.
            Show(false);
            Event(Message.SetPage, cancelPage);
        }

        private void OnClickToPage()
        {
            ((ISubscriber)UI).Reaction(Message.ToHangar);
            ((ISubscriber)UI).Reaction(Message.GamePhase, GamePhase.Result);

            ((ISubscriber)UI).Reaction(Message.RequestPage, goToPage);
        }

        private void OnExitGame()
        {
            Application.Quit();
        }
    }
}
