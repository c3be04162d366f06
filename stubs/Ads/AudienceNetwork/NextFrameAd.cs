// Stand-in part shared by the Audience Network ad stand-ins: an ad that loads by the next frame.
using System.Collections;
using UnityEngine;

namespace AudienceNetwork
{
    public abstract class NextFrameAd
    {
        private GameObject host;
        private bool loaded;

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
            OnLoaded();
        }

        protected abstract void OnLoaded();

        /// <summary>
        /// Whether a loaded ad can be shown; showing uses it up.
        /// </summary>
        protected bool TakeLoaded()
        {
            bool was = loaded;
            loaded = false;
            return was;
        }
    }
}
