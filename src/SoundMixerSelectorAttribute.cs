using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Tags an int field as a sound id, listing the mixers whose sounds it may pick from.
    /// </summary>
    public class SoundMixerSelectorAttribute : PropertyAttribute
    {
        public readonly SoundMixer[] mixers;

        public SoundMixerSelectorAttribute(params SoundMixer[] mixers)
        {
            this.mixers = mixers;
        }
    }
}
