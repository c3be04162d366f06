using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Maps colliders to the objects that take their hits.
    /// </summary>
    public interface ICollidersContainer : IStatic
    {
        void AddCollidable(Collider[] colliders, ICollider obj);
        void RemoveCollidable(Collider[] colliders);
        ICollider GetCollider(Collider collider);
    }
}
