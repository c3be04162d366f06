/*
 * Implements IADS on top of Audience Network placements with the same lookup scheme as the AdMob
 * class: a dictionary keyed by placement id, built lazily from the inspector list and extended on
 * demand for unknown ids. Loading and showing pass this component's GameObject to the placement.
 * ShowAds wires the placement's completion to OnAdsComplete and to the per-call callback. In the
 * editor Show is never called, so neither callback fires there.
 */
using AudienceNetwork;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class AdsFacebook : StaticBehaviour, IADS
    {
        [SerializeField] bool debug;
        [SerializeField] AdsFacebookPlacement[] placementsList;
        Dictionary<string, AdsFacebookPlacement> placements;

        public override StaticType StaticType => StaticType.AdsFacebook;

        private Dictionary<string, AdsFacebookPlacement> Placements
        {
            get
            {
                if(placements == null)
                {
                    placements = new Dictionary<string, AdsFacebookPlacement>();
                    // Duplicate ids in placementsList resolve to the last entry.
                    foreach (var placement in placementsList)
                    {
                        placements[placement.PlacementId] = placement;
                    }
                }

                return placements;
            }
        }

        public Action<string, bool> OnAdsComplete { get; set; }

        protected override void Awake()
        {
            // Adds nothing to the base Awake.
            base.Awake();            
        }

        public void Init()
        {
            if(Debug.isDebugBuild)
            {
                // Debug builds register a test device before any placement loads.
                AudienceNetwork.AdSettings.AddTestDevice("YOUR_TEST_DEVICE_ID");
            }

            //Lsit all placements
            foreach (var placement in Placements)
            {
                placement.Value.Load(gameObject);
            }            
        }
                
        public bool AdAvailable(string placementId)
        {
            var fbPlacement = GetPlacement(placementId);
            if (!fbPlacement.Ready)
            {
                // The readiness check doubles as a load trigger; false means the caller should try
                // again later.
                fbPlacement.Load(gameObject);
                return false;
            }

            return true;
        }

        private AdsFacebookPlacement GetPlacement(string placementId)
        {
            AdsFacebookPlacement fbPlacement = null;
            if (!Placements.TryGetValue(placementId, out fbPlacement))
            {
                fbPlacement = new AdsFacebookPlacement(placementId);
                Placements[placementId] = fbPlacement;
            }

            return fbPlacement;
        }

        public void ShowAds(string placementId, Action<bool> action = null)
        {
            var checkPlacement = GetPlacement(placementId);

            Debug.LogWarning("Ads Facebook: SHOW");

            // Overwritten on each call, so only the latest callback is kept.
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

            if (!Application.isEditor)
            {
                checkPlacement.Show(gameObject);
            }
        }
    }
}
