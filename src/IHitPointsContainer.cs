using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Maps view ids to hit points systems and sends damage and respawn over the network.
    /// </summary>
    public interface IHitPointsContainer : IStatic
    {
        void Register(HitPointsSystem hpSystem);
        void UnRegister(HitPointsSystem hpSystem);
        void Damage(int viewId, float damage, int performerId, int colliderType);
        void Respawn(int viewId, Vector3 position, Quaternion rotation);
    }
}
