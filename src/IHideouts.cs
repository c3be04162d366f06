using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Spawns hideouts for spawners, by size, theme and group.
    /// </summary>
    public interface IHideouts : IStatic
    {
        void AddSpawnerToGroup(IHideoutSpawner spawner);
        GameObject Instantiate(IHideoutSpawner spawner);
    }
}
