/*
 * Groups AudioSources under one AudioSourceType; the list is not serialized and starts empty, so
 * it holds only what other code adds through AudioSources, and SetVolume gives each one the same
 * volume.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class AudioSourceContainer : MonoBehaviour
    {
        [SerializeField]
        private AudioSourceType type = AudioSourceType.None;
        private List<AudioSource> audioSources = new List<AudioSource>();

        public AudioSourceType Type => type;
        public List<AudioSource> AudioSources => audioSources;

        public void SetVolume(float volume)
        {
            foreach (var item in audioSources)
            {
                item.volume = volume;
            }
        }
    }
}
