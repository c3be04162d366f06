/*
 * Shows one Unity Ads placement and turns the SDK's ShowResult into a bool for the listener. It
 * also logs the outcome and sends two analytics events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

namespace CyreLor
{
	[System.Serializable]
	public class AdsPlacement
	{
		[SerializeField]
		private string placementId;

		public AdsPlacement()
		{
		}

		public AdsPlacement(string placementId)
		{
			this.placementId = placementId;
		}

		public Action<string, bool> OnAdsComplete { get; set; }

		public void Show()
		{
			// The outcome arrives later through HandleShowResult, not as a return value.
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show(placementId, options);
		}

		private void HandleShowResult(ShowResult result)
		{
			switch (result)
			{
				case ShowResult.Finished:
					Debug.Log(placementId + " Video completed - Offer a reward to the player");
					break;
				case ShowResult.Skipped:
					Debug.LogWarning(placementId + " Video was skipped - Do NOT reward the player");
					break;
				case ShowResult.Failed:
					Debug.LogError(placementId + " Video failed to show");
					break;
			}

			if (OnAdsComplete != null)
			{
				// Only Finished counts as true, so Skipped and Failed both report false.
				OnAdsComplete(placementId, result == ShowResult.Finished);
			}
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			string eventName = "video_ads_watch";
			dictionary["placement"] = placementId;
			// Analytics receives the ShowResult enum value itself, not the bool passed to
			// OnAdsComplete.
			dictionary["result"] = result;
			dictionary["type"] = "unity_ads";
			ExtensionsBase.Instance<IAnalitycs>(StaticType.Analitycs).SendEvent(eventName, dictionary);
			ExtensionsBase.Instance<IAnalitycs>(StaticType.Analitycs).SendADS("ad_watched", dictionary);
		}
	}
}
