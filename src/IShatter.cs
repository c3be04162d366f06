using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// A part that shatters at a point.
    /// </summary>
    public interface IShatter
    {
        void Shatter(Vector3 point);
    }
}
