using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Plays an object's sounds.
    /// </summary>
    public interface ISoundSettings : ISubscriber
    {
        void Play(EffectTarget target, Vector3 point);
    }
}
