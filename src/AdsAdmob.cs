/*
 * Wraps the AdMob SDK behind IADS. Init starts MobileAds with the platform's app id and preloads
 * every configured placement, and AdAvailable requests a load when an ad is not ready. ShowAds
 * hands display to the matching AdsAdmobPlacement. Placements are found by id in a dictionary
 * built on first use from the inspector list, and ids missing from the list get a new placement on
 * demand. A result travels from the placement's callback to this class's OnAdsComplete and then to
 * the callback passed to ShowAds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;

namespace CyreLor
{
    public class AdsAdmob : StaticBehaviour, IADS
    {
        [SerializeField] string iOSId = string.Empty;
        [SerializeField] string androidId = "YOUR_ADMOB_APP_ID";
        [SerializeField] bool debug;
        [SerializeField] AdsAdmobPlacement[] placementsList;
        Dictionary<string, AdsAdmobPlacement> placements;

        public override StaticType StaticType => StaticType.AdsAdmob;

        private Dictionary<string, AdsAdmobPlacement> Placements
        {
            get
            {
                // Built once from placementsList; if two entries share an id, the later one
                // replaces the earlier.
                if (placements == null)
                {
                    placements = new Dictionary<string, AdsAdmobPlacement>();
                    foreach (var placement in placementsList)
                    {
                        placements[placement.PlacementId] = placement;
                    }
                }

                return placements;
            }
        }

        public Action<string, bool> OnAdsComplete { get; set; }

        public void Init()
        {
            if (Debug.isDebugBuild)
            {
                AdRequest request = new AdRequest.Builder()
                    .AddTestDevice("YOUR_TEST_DEVICE_ID")
                        .Build();
            }
            
            Debug.LogWarning("MobileAds.Initialize");                
            // Android uses androidId; every other platform, including the editor, uses iOSId.
            MobileAds.Initialize(Application.platform == RuntimePlatform.Android ? androidId : iOSId);
            
            //Lsit all placements
            foreach (var placement in Placements)
            {
                placement.Value.Load();
            }
        }

        public bool AdAvailable(string placementId)
        {
            var admobPlacement = GetPlacement(placementId);
            // A placement that is not ready starts loading and reports false, so callers must poll
            // again later.
            if (!admobPlacement.Ready)
            {
                admobPlacement.Load();
                return false;
            }

            return true;
        }

        private AdsAdmobPlacement GetPlacement(string placementId)
        {
            AdsAdmobPlacement admobPlacement = null;
            if (!Placements.TryGetValue(placementId, out admobPlacement))
            {
                // A placement created from an id alone keeps its serialized defaults for type and
                // ad unit ids.
                admobPlacement = new AdsAdmobPlacement(placementId);
                Placements[placementId] = admobPlacement;
            }

            return admobPlacement;
        }

        public void ShowAds(string placementId, Action<bool> action = null)
        {
            var checkPlacement = GetPlacement(placementId);

            Debug.LogWarning("Ads Admob: SHOW");

            // Replaced on every call, so only the most recent ShowAds callback is reached.
            checkPlacement.OnAdsComplete = (placeId, result) =>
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
            checkPlacement.Show();
        }        
    }
}
