using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// A place where a hideout may be spawned.
    /// </summary>
    public interface IHideoutSpawner
    {
        int Group { get; }
        HideoutSize RandomSize { get; }
        Vector3 Position { get; }
        Quaternion Rotation { get; }
        Color GizmosColor { get; }
    }
}
