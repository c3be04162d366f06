using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// A movable part of a weapon model.
    /// </summary>
    public interface IModule
    {
        Transform CurrentTransform { get; }
        Transform HandPointPattern { get; }
        bool MovePointToModule { get; }

        void PutIntoPoint(Transform point);
    }
}
