using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The room connection: player counts, the master flag and spawning units into the room.
    /// </summary>
    public interface IConnector : IStatic
    {
        int MaxPlayersCount { get; }
        int PlayersCount { get; }
        bool IsMaster { get; }

        GameObject SpawnWithTeam(bool bot, string weaponId = null);
        void CheckOnStart();
    }
}
