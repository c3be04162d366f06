using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The sound service: plays a sound by its id and hands out clips by id.
    /// </summary>
    public interface ISounds : IStatic
    {
        void Play(int soundId, params object[] parameters);
        AudioClip GetClip(int soundId);
    }
}
