// Stand-in for Google Mobile Ads' InterstitialAd: loads at once; a shown ad closes (FakeAds can make the show fail).
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void LoadAd(AdRequest request)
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
            if (FakeAds.TakeFailure())
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "FakeAds: the ad failed" });
                return;
            }
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
