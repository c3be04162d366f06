using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Turns hits into damage for a hit points system.
    /// </summary>
    public interface IHPSystemProcessor
    {
        void Init(HitPointsSystem hpSystem);
        void Process(int performerId, Collider collider, Settings parameters, int team);
        void Respawn();
    }
}
