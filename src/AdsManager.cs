/*
 * Front end for Unity Ads, registered as the AdsManager static service. Init initializes the SDK
 * with the platform's game id if the SDK is supported and not yet initialized. AdAvailable reports
 * whether one placement is ready. ShowAds keeps one AdsPlacement per id in a lazily built
 * dictionary, rebinds its completion callback on every call and shows it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

namespace CyreLor
{
	public class AdsManager : StaticBehaviour, IADS, IStatic, ISender, ISubscriber
	{
		[SerializeField]
		private bool debug;

		/// <summary>
		/// Keyed by Unity Ads placement id and created on first use by the Placements property.
		/// </summary>
		private Dictionary<string, AdsPlacement> placements;

		[SerializeField]
		private string iOSId = string.Empty;

		[SerializeField]
		private string androidId = string.Empty;

		public override StaticType StaticType
		{
			get
			{
				return StaticType.AdsManager;
			}
		}

		public Action<string, bool> OnAdsComplete { get; set; }

		private Dictionary<string, AdsPlacement> Placements
		{
			get
			{
				if (placements == null)
				{
					placements = new Dictionary<string, AdsPlacement>();
				}
				return placements;
			}
		}

		public void Init()
		{
			if (Advertisement.isSupported && !Advertisement.isInitialized)
			{
				// Android uses androidId, and every other platform uses iOSId.
				Advertisement.Initialize(Application.platform == RuntimePlatform.Android ? androidId : iOSId);
			}
		}

		public bool AdAvailable(string placementId)
		{
			var isInitialized = Advertisement.isInitialized;
			var isReady = Advertisement.IsReady();
			var isReadyPlacement = Advertisement.IsReady(placementId);
			var placementState = Advertisement.GetPlacementState(placementId);

			// The initialized and ready values are gathered only for this debug log and do not
			// affect the result.
			if (debug)
			{
				Debug.LogWarningFormat("ADS - IsInitialized: {0};", isInitialized);
				Debug.LogWarningFormat("ADS - IsReady: {0};", Advertisement.IsReady());
				Debug.LogWarningFormat("ADS - IsReadyPlacement_{0}: {1}", placementId, isReadyPlacement);
				Debug.LogWarningFormat("ADS - State: {0}", placementState);
			}
			// Only PlacementState.Ready gives true; any other state, such as Waiting, gives false.
			return placementState == PlacementState.Ready;
		}

		public void ShowAds(string placementId, Action<bool> action = null)
		{
			AdsPlacement adsPlacement = null;
			if (!Placements.TryGetValue(placementId, out adsPlacement))
			{
				adsPlacement = new AdsPlacement(placementId);
				Placements[placementId] = adsPlacement;
			}
			// The callback is replaced on each call, so when shows overlap only the latest
			// caller's action receives a result. Manager listeners get the placement id, while the
			// action gets only the bool.
			adsPlacement.OnAdsComplete = delegate(string placeId, bool result)
			{
				if (OnAdsComplete != null)
				{
					OnAdsComplete(placeId, result);
				}
				if (action != null)
				{
					action(result);
				}
			};
			adsPlacement.Show();
		}
	}
}
