/*
 * Wraps one Audience Network placement that acts as either a rewarded video or an interstitial,
 * depending on the serialized type. Load creates the ad object once, wires its callbacks and
 * requests an ad, and the load callback sets Ready. Show hands off to the matching type-specific
 * method. That method shows the ad only when Ready, then starts the next load at once and clears
 * Ready. Every outcome, whether success, close, error or not ready, ends in HandleShowResult,
 * which calls OnAdsComplete and then sends two analytics events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AudienceNetwork;

namespace CyreLor
{
	[System.Serializable]
	public class AdsFacebookPlacement
	{
		/// <summary>
		/// Created only by Load when the type is Rewarded, and null until then, which makes
		/// ShowRewarded report failure without loading.
		/// </summary>
		private RewardedVideoAd rewardedVideo;

		/// <summary>
		/// Used for every type other than Rewarded.
		/// </summary>
		private InterstitialAd interstitialAd;

		/// <summary>
		/// Cleared before each rewarded show and set by OnVideoComplete, so the close callback can
		/// tell a finished video from an early close.
		/// </summary>
		private bool rewardCompleted;

		[SerializeField]
		private string placementId;

		[SerializeField]
		private AdType type;

		/// <summary>
		/// Used on every platform except the iPhone player, which uses facebookPlacementIOsId; the
		/// id is read only when the ad object is first created.
		/// </summary>
		[SerializeField]
		private string facebookPlacementId = string.Empty;

		[SerializeField]
		private string facebookPlacementIOsId = string.Empty;

		public AdsFacebookPlacement()
		{
		}

		public AdsFacebookPlacement(string placementId)
		{
			this.placementId = placementId;
		}

		public Action<string, bool> OnAdsComplete { get; set; }

		public string PlacementId
		{
			get
			{
				return placementId;
			}
		}

		/// <summary>
		/// Shared by both ad kinds: load callbacks set it, and every show attempt clears it,
		/// whether or not it showed anything.
		/// </summary>
		public bool Ready { get; set; }

		/// <summary>
		/// Nothing is created in the editor, so a later Show returns early there and reports
		/// failure.
		/// </summary>
		public void Load(GameObject gameObject)
		{
			if (Application.isEditor)
			{
				return;
			}

			switch(type)
			{
				case AdType.Rewarded:
					// The object and its callbacks are built once, so later Load calls only
					// request another ad.
					if (rewardedVideo == null)
					{
						rewardedVideo = new RewardedVideoAd(Application.platform == RuntimePlatform.IPhonePlayer ? facebookPlacementIOsId : facebookPlacementId);
						rewardedVideo.Register(gameObject);
						rewardedVideo.RewardedVideoAdDidFailWithError = delegate(string error)
						{
							HandleShowResult(false);
							Debug.LogError("Fail to show: " + error);
						};
						rewardedVideo.RewardedVideoAdDidFail = delegate
						{
							HandleShowResult(false);
						};
						// Closing a rewarded video reports false unless it was completed. A true
						// result comes only from OnVideoComplete.
						rewardedVideo.RewardedVideoAdDidClose = delegate
						{
							if (!rewardCompleted)
							{
								HandleShowResult(false);
							}
						};
						rewardedVideo.RewardedVideoAdDidLoad = delegate
						{
							Ready = true;
						};
					}
					rewardedVideo.LoadAd();
					return;
				default:
					if (interstitialAd == null)
					{
						interstitialAd = new InterstitialAd(Application.platform == RuntimePlatform.IPhonePlayer ? facebookPlacementIOsId : facebookPlacementId);
						interstitialAd.Register(gameObject);
						interstitialAd.InterstitialAdDidFailWithError = delegate(string error)
						{
							HandleShowResult(false);
							Debug.LogError("Fail to show: " + error);
						};
						interstitialAd.InterstitialAdDidClose = delegate
						{
							// An interstitial has no completion event, so any close counts as
							// success.
							HandleShowResult(true);
						};
						interstitialAd.InterstitialAdDidLoad = delegate
						{
							Ready = true;
						};
					}
					interstitialAd.LoadAd();
					return;
			}
		}

		public void Show(GameObject gameObject)
		{
			switch (type)
			{
				case AdType.Rewarded:
					ShowRewarded(gameObject);
					break;
				default:
					ShowInterstial(gameObject);
					break;
			}
		}

		public void ShowInterstial(GameObject gameObject)
		{
			// Calling Show before Load, or in the editor, reports failure and starts no load.
			if (interstitialAd == null)
			{
				HandleShowResult(false);
				return;
			}
			// If the ad is not ready, nothing is shown and failure is reported. A new load
			// starts either way, and Ready stays false until the load callback sets it.
			if (Ready)
			{
				interstitialAd.Show();
			}
			else
			{
				HandleShowResult(false);
			}
			interstitialAd.LoadAd();
			Ready = false;
		}

		public void ShowRewarded(GameObject gameObject)
		{
			if (rewardedVideo == null)
			{
				HandleShowResult(false);
				return;
			}
			if (Ready)
			{
				// The completion handler is attached for each show, and OnVideoComplete detaches
				// it again.
				rewardedVideo.RewardedVideoAdComplete = OnVideoComplete;
				rewardCompleted = false;
				rewardedVideo.Show();
			}
			else
			{
				HandleShowResult(false);
			}
			rewardedVideo.LoadAd();
			Ready = false;
		}

		private void OnVideoComplete()
		{
			if (rewardedVideo != null)
			{
				// Detaching keeps a repeated completion callback from reporting a second success.
				rewardedVideo.RewardedVideoAdComplete = null;
			}
			// Set before reporting, so the close callback that follows sees it and does not add a
			// false result.
			rewardCompleted = true;
			HandleShowResult(true);
		}

		private void HandleShowResult(bool result)
		{
			// The listener hears first. Analytics then gets "video_ads_watch" and "ad_watched"
			// with the placement, the bool result and the network name.
			if (OnAdsComplete != null)
			{
				OnAdsComplete(placementId, result);
			}
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			string eventName = "video_ads_watch";
			dictionary["placement"] = placementId;
			dictionary["result"] = result;
			dictionary["type"] = "facebook_audience_network";
			ExtensionsBase.Instance<IAnalitycs>(StaticType.Analitycs).SendEvent(eventName, dictionary);
			ExtensionsBase.Instance<IAnalitycs>(StaticType.Analitycs).SendADS("ad_watched", dictionary);
		}
	}
}
