// Stand-in for Audience Network's InterstitialAd: loads by the next frame; a shown ad closes (FakeAds: fails with an error).
using System;
using System.Collections;
using UnityEngine;

namespace AudienceNetwork
{
    public class InterstitialAd
    {
        private GameObject host;
        private bool loaded;

        public InterstitialAd(string placementId)
        {
        }

        public Action InterstitialAdDidLoad { get; set; }
        public Action<string> InterstitialAdDidFailWithError { get; set; }
        public Action InterstitialAdDidClose { get; set; }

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
            InterstitialAdDidLoad?.Invoke();
        }

        public bool Show()
        {
            if (!loaded)
            {
                return false;
            }
            loaded = false;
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
