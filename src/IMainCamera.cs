using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The gameplay camera; it gives the aim point at the screen centre.
    /// </summary>
    public interface IMainCamera : IStatic
    {
        Camera Camera { get; }
        Transform Transform { get; }
        Vector3 PointFromCamera { get; }
        ICameraEffecter Effecter { get; }

        void SetTarget(Transform target);
    }
}
