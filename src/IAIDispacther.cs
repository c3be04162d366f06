using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The service that owns the bots: it hears when a bot changes owner and takes new bots.
    /// </summary>
    public interface IAIDispacther : IStatic
    {
        void SetOwner(int oldTeam, int newTeam, BOTS.AI bot);
        void SetBot(ColliderInfo bot, int team, Data data);
        void Kill(Vector3 position);
    }
}
