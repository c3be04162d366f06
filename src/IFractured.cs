using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// A fractured object that breaks apart under an explosion.
    /// </summary>
    public interface IFractured
    {
        int Id { get; }
        string Name { get; }

        void Explode(Vector3 point, float force);
        void Explode(Vector3 position, float force, float radius, bool playSound, bool spawnEffect, bool includeFree, bool checkIntegrity);
    }
}
