// Stand-in for Audience Network's RewardedVideoAd: loads by the next frame; a shown video completes, then closes (FakeAds: closes only).
using System;

namespace AudienceNetwork
{
    public class RewardedVideoAd : NextFrameAd
    {
        public RewardedVideoAd(string placementId)
        {
        }

        public Action RewardedVideoAdDidLoad { get; set; }
        public Action RewardedVideoAdDidFail { get; set; }
        public Action<string> RewardedVideoAdDidFailWithError { get; set; }
        public Action RewardedVideoAdComplete { get; set; }
        public Action RewardedVideoAdDidClose { get; set; }

        protected override void OnLoaded()
        {
            RewardedVideoAdDidLoad?.Invoke();
        }

        public bool Show()
        {
            if (!TakeLoaded())
            {
                return false;
            }
            // Complete and close fire at once inside Show, unlike Audience Network, which raises
            // them after the video plays.
            if (!FakeAds.TakeFailure())
            {
                RewardedVideoAdComplete?.Invoke();
            }
            RewardedVideoAdDidClose?.Invoke();
            return true;
        }
    }
}
