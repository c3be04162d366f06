// Stand-in for Audience Network's RewardedVideoAd: loads by the next frame; a shown video completes, then closes (FakeAds: closes only).
using System;
using System.Collections;
using UnityEngine;

namespace AudienceNetwork
{
    public class RewardedVideoAd
    {
        private GameObject host;
        private bool loaded;

        public RewardedVideoAd(string placementId)
        {
        }

        public Action RewardedVideoAdDidLoad { get; set; }
        public Action RewardedVideoAdDidFail { get; set; }
        public Action<string> RewardedVideoAdDidFailWithError { get; set; }
        public Action RewardedVideoAdComplete { get; set; }
        public Action RewardedVideoAdDidClose { get; set; }

        public void Register(GameObject gameObject)
        {
            host = gameObject;
        }

        /// <summary>
        /// Loads on the next frame through a behaviour of the registered object, as the network answers later;
        /// at once when there is none.
        /// </summary>
        public void LoadAd()
        {
            var runner = host != null ? host.GetComponent<MonoBehaviour>() : null;
            if (runner != null)
            {
                runner.StartCoroutine(LoadNextFrame());
            }
            else
            {
                Loaded();
            }
        }

        private IEnumerator LoadNextFrame()
        {
            yield return null;
            Loaded();
        }

        private void Loaded()
        {
            loaded = true;
            RewardedVideoAdDidLoad?.Invoke();
        }

        public bool Show()
        {
            if (!loaded)
            {
                return false;
            }
            loaded = false;
            if (!FakeAds.TakeFailure())
            {
                RewardedVideoAdComplete?.Invoke();
            }
            RewardedVideoAdDidClose?.Invoke();
            return true;
        }
    }
}
