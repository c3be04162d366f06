using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Something that takes hits through its colliders.
    /// </summary>
    public interface ICollider
    {
        string Name { get; }
        ITeam TeamController { get; }

        void Process(int performerId, Collider collider, Settings parameters, Vector3 point, int team);
    }
}
