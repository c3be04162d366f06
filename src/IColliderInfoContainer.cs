/*
 * A static registry of ColliderInfo entries, looked up by Unity Collider.
 */
using UnityEngine;

namespace CyreLor
{
    public interface IColliderInfoContainer : IStatic
    {
        void Register(ColliderInfo info);
        void UnRegister(ColliderInfo info);
        ColliderInfo GetInfo(Collider collider);
    }
}
