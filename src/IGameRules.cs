using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// The match rules of the scene.
    /// </summary>
    public interface IGameRules : IStatic
    {
        /// <summary>
        /// Teams by team id.
        /// </summary>
        Dictionary<int, TeamNet> Teams { get; }
    }
}
