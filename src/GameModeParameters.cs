/*
 * A ScriptableObject asset, created from the Entity menu, holding a game mode with its player and
 * respawn counts as read-only properties.
 */
using UnityEngine;

namespace CyreLor
{
    [CreateAssetMenu(menuName = "Entity/GameModeParameters")]
    public class GameModeParameters : ScriptableObject, IGameModeParameters
    {
        [SerializeField] GameMode mode;
        [SerializeField] int players;
        [SerializeField] int respawns;

        public GameMode Mode => mode;

        public int Players => players;

        public int Respawns => respawns;
    }
}
