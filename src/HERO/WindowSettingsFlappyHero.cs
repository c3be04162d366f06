/*
 * Offers four buttons, and each one plays a scale tween and then sends a single message: login,
 * leaderboard, achievements, or restoring transactions. The window keeps no state of its own
 * except the return page. The work behind those messages is left to whoever handles Event.
 * AfterShow reads an optional return page from parameter 1.
 */
using CyreLor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.HERO
{
    public class WindowSettingsFlappyHero : Window
    {

        [SerializeField] private Button signInButton;
        [SerializeField] private Button leaderBoardButton;
        [SerializeField] private Button achievmentButton;
        [SerializeField] private Button restorePurchaseButton;

        

        void OnTweenRestorePurchaseButton() { restorePurchaseButton.transform.TweenScale(OnRestorePurchaseClick); }
        void OnRestorePurchaseClick()
        {
            Event(Message.RestoreTransactions);
        }

        void OnTweenAchievmentButton() { achievmentButton.transform.TweenScale(OnAchievmentClick); }
        void OnAchievmentClick()
        {
            Event(Message.RequestAchievment);
        }


        void OnTweenSignInButton() { signInButton.transform.TweenScale(OnSignInClick); }
        void OnSignInClick()
        {
            Event(Message.RequestLogin);
        }

        void OnTweenLeaderBoardButton() { leaderBoardButton.transform.TweenScale(OnLeaderBoardClick); }
        void OnLeaderBoardClick()
        {
            Event(Message.RequestLeaderboard);
        }

        protected override void Awake()
        {
            base.Awake();

            // A listener is added only for an assigned button, so a layout may leave out any of
            // the four.
            if (signInButton != null) { signInButton.onClick.AddListener(OnTweenSignInButton); }
            if (leaderBoardButton != null) { leaderBoardButton.onClick.AddListener(OnTweenLeaderBoardButton); }
            if (achievmentButton != null) { achievmentButton.onClick.AddListener(OnTweenAchievmentButton); }
            if (restorePurchaseButton != null) { restorePurchaseButton.onClick.AddListener(OnTweenRestorePurchaseButton); }

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
          
        }


        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);
            // Only index 1 is read here; Page.None keeps the default return page.
            var page = parameters.Get<Page>(1);
            if (page != Page.None) { pageOnClose = page; }

            UpdateData();

        }

        void UpdateData()
        {

        }

        
    }
}
