using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// One set of match rules; GameRules forwards its lifecycle calls to it, and it listens to the
    /// net events.
    /// </summary>
    public interface IGameRulesProcessor : ISubscriber
    {
        Dictionary<int, TeamNet> Teams { get; }

        void Start();

        void OnDestroy();

        void OnStartGame();

        void OnPlayerLoaded(INetPlayer player);

        void OnPlayerDeath(INetPlayer player, INetPlayer performer);
    }
}
