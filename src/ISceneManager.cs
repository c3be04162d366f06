using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// The scene service: the map catalogue, the current map and level loading.
    /// </summary>
    public interface ISceneManager : IStatic
    {
        IMapEntity CurrentMap { get; }

        /// <summary>
        /// Whether the current map is a battle map.
        /// </summary>
        bool InBattle { get; }

        List<IMapEntity> GetMapsByType(MapType mapType);
    }
}
