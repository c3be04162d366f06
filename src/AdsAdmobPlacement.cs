/*
 * Holds one AdMob placement, either a rewarded video or an interstitial chosen by type, and drives
 * its load, show and result cycle. Load creates or reuses the SDK ad object and requests an ad
 * unless the placement is marked unavailable. Show displays the ad when it is loaded and then
 * requests the next one. SDK close and reward events end in HandleShowResult, which calls
 * OnAdsComplete with the placement id and result and sends the same data to analytics twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;

namespace CyreLor
{
    [Serializable]
    public class AdsAdmobPlacement
    {
        [SerializeField] string placementId;
        [SerializeField] AdType type;
        [SerializeField] string admobAndroidId = "YOUR_ADMOB_AD_UNIT_ID";
        [SerializeField] string admobIosId = "YOUR_ADMOB_AD_UNIT_ID";
        /// <summary>
        /// When false, Load does nothing, so Ready stays false and Show reports a false result.
        /// </summary>
        [SerializeField] bool available = true;
        public AdsAdmobPlacement()
        {

        }
        public AdsAdmobPlacement(string placementId)
        {
            this.placementId = placementId;
        }

        private RewardBasedVideoAd rewardBasedVideo;
        private InterstitialAd interstitialAd;

        public Action<string, bool> OnAdsComplete { get; set; }

        public string PlacementId => placementId;

        public bool Ready
        {
            get
            { 
                // Any type other than Interstial counts as rewarded here, and a placement that was
                // never loaded has no ad object and is not ready.
                return type == AdType.Interstial ? (interstitialAd != null && interstitialAd.IsLoaded()) : (rewardBasedVideo != null && rewardBasedVideo.IsLoaded());
            }
        }

        public void Load()
        {
            if(!available)
            {
                return;
            }

            if (type == AdType.Rewarded)
            {
                if (rewardBasedVideo == null)
                {
                    // The rewarded object is the SDK's shared RewardBasedVideoAd.Instance, so
                    // every rewarded placement uses the same ad object.
                    rewardBasedVideo = RewardBasedVideoAd.Instance;                    
                }

                RequestRewardBasedVideo();
            }
            else
            {
                if (interstitialAd == null)
                {
                    // Created once per placement with the platform's ad unit id and reused for
                    // later requests; the load-failure handler is attached only at creation.
                    interstitialAd = new InterstitialAd(Application.platform == RuntimePlatform.Android ? admobAndroidId : admobIosId);
                    interstitialAd.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
                }

                RequestInterstial();
            }
        }

        public void Show()
        {
            if (type == AdType.Rewarded)
            {
                ShowRewarded();
            }
            else
            {
                ShowInterstial();
            }
        }

        public void ShowInterstial()
        {
            if(interstitialAd == null)
            {
                HandleShowResult(false);
                return;
            }

            // When the ad is not loaded, false is reported at once instead of waiting for an SDK
            // event.
            if (interstitialAd.IsLoaded())
            {
                // Subscribed on each show and removed in HandleInterstialClosed, so one close
                // reports true once.
                interstitialAd.OnAdClosed += HandleInterstialClosed;
                interstitialAd.Show();
            }
            else
            {
                HandleShowResult(false);
            }

            // Requests the next ad straight after the show attempt, whether or not this one was
            // shown.
            Load();
        }

        public void ShowRewarded()
        {
            if(rewardBasedVideo == null)
            {
                HandleShowResult(false);
                return;
            }
            if (rewardBasedVideo.IsLoaded())
            {
                // Both handlers are attached together and each one detaches both, so whichever
                // event comes first decides the result: a reward gives true, and closing without a
                // reward gives false.
                rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
                rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
                rewardBasedVideo.Show();
            }
            else
            {
                HandleShowResult(false);
            }

            Load();
        }

        public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
        {
            MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
        }

        /// <summary>
        /// Shared by both ad types; it only logs and detaches itself, so a load failure reports
        /// nothing to OnAdsComplete.
        /// </summary>
        public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            MonoBehaviour.print("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
            if (rewardBasedVideo != null)
            {
                rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
            }


            if (interstitialAd != null)
            {
                interstitialAd.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
            }
        }

        public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
        {
            MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
        }

        public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
        {
            MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
        }

        public void HandleRewardBasedVideoRewarded(object sender, EventArgs args)
        {
            MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
            if (rewardBasedVideo != null)
            {
                rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
                rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
            }

            HandleShowResult(true);
        }

        public void HandleInterstialClosed(object sender, EventArgs args)
        {
            MonoBehaviour.print("HandleInterstialClosed event received");
            if (interstitialAd != null)
            {
                interstitialAd.OnAdClosed -= HandleInterstialClosed;
            }

            HandleShowResult(true);
        }

        public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
        {
            MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
            if (rewardBasedVideo != null)
            {
                rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
                rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
            }

            HandleShowResult(false);
        }

        public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
        {
            MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
        }

        private void RequestInterstial()
        {
            AdRequest request = new AdRequest.Builder().Build();
            interstitialAd.LoadAd(request);
        }

        private void RequestRewardBasedVideo()
        {
            // Each rewarded request attaches the failure handler again; the handler detaches it
            // when a load fails.
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            AdRequest request = new AdRequest.Builder().Build();
            rewardBasedVideo.LoadAd(request, Application.platform == RuntimePlatform.Android? admobAndroidId : admobIosId);
        }

        /// <summary>
        /// OnAdsComplete is set by the owning ads class before each show; when it is null, only the
        /// analytics are sent.
        /// </summary>
        private void HandleShowResult(bool result)
        {
            if (OnAdsComplete != null)
            {
                OnAdsComplete(placementId, result);
            }

            var paramsAds = new Dictionary<string, object>();
            const string key = "video_ads_watch";
            paramsAds["placement"] = placementId;
            paramsAds["result"] = result;
            paramsAds["type"] = "admob";

            // Both calls go through the Analitycs entry of StaticType and share one parameter
            // dictionary.
            StaticType.Analitycs.Instance<IAnalitycs>().SendEvent(key, paramsAds);
            StaticType.Analitycs.Instance<IAnalitycs>().SendADS("ad_watched", paramsAds);
        }
    }
}
