using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Spawn points by team. Team -1 holds the points laid out on the grid.
    /// </summary>
    public interface IRespawnController : IStatic
    {
        void Register(Spawn spawn);
        void UnRegister(Spawn spawn);
        Transform GetPoint(int team = -1, float checkDistance = 2);
        List<Transform> GetNear(int team, Vector3 position, float radius, int count);
    }
}
