// Stand-in for Google Mobile Ads' RewardBasedVideoAd: loads at once; a shown video rewards, then closes (FakeAds: closes without reward).
using System;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        private bool loaded;

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            // Both events fire inside Show, before it returns; in the SDK they come later, after
            // the video has played.
            if (!FakeAds.TakeFailure())
            {
                OnAdRewarded?.Invoke(this, EventArgs.Empty);
            }
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
