using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Blows objects into pieces.
    /// </summary>
    public interface IExploder : IStatic
    {
        void ExplodeObjects(GameObject gameObject);
    }
}
