using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The effects service: pooled particle effects by id.
    /// </summary>
    public interface IEffects : IStatic
    {
        Transform Container { get; }

        Transform Play(int id, Vector3 position, Quaternion rotation = default(Quaternion));
        void Play(int id, Transform parent, bool setParent = false);
        void PutIntoPool(int id, ParticleSystem particles);
    }
}
