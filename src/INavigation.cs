using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Path finding for bots.
    /// </summary>
    public interface INavigation : IStatic
    {
        Vector3[] GetWay(Vector3 origin, Vector3 point, IAI ai);
        int GetWayNonAlloc(Vector3 origin, Vector3 point, IAI ai, Vector3[] way);
    }
}
