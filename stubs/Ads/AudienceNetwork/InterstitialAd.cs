// Stand-in for Audience Network's InterstitialAd: loads by the next frame; a shown ad closes (FakeAds: fails with an error).
using System;

namespace AudienceNetwork
{
    public class InterstitialAd : NextFrameAd
    {
        public InterstitialAd(string placementId)
        {
        }

        public Action InterstitialAdDidLoad { get; set; }
        public Action<string> InterstitialAdDidFailWithError { get; set; }
        public Action InterstitialAdDidClose { get; set; }

        protected override void OnLoaded()
        {
            InterstitialAdDidLoad?.Invoke();
        }

        public bool Show()
        {
            if (!TakeLoaded())
            {
                return false;
            }
            if (FakeAds.TakeFailure())
            {
                InterstitialAdDidFailWithError?.Invoke("FakeAds: the ad failed");
                return false;
            }
            InterstitialAdDidClose?.Invoke();
            return true;
        }
    }
}
