using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Loads weapon prefabs and prepares them as pick-ups.
    /// </summary>
    public interface IWeaponsLoader : IStatic
    {
        GameObject GetWeaponByName(string name);
        void PrepareModelToSpawn(GameObject model);
    }
}
