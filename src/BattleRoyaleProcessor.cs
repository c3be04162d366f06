/*
 * Battle royale rules processor that keeps a lazily created list of active players and, on a
 * death, drops the dead player from it before running the shared death handling in GameRulesBase.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor {
    public class BattleRoyaleProcessor : GameRulesBase {
        private List<INetPlayer> activePlayers;

        private List<INetPlayer> ActivePlayers {
            get {
                if ( activePlayers == null ) {
                    activePlayers = new List<INetPlayer>();
                }
                return activePlayers;
            }
        }

        public override void OnStartGame() {
            base.OnStartGame();
        }

        public override void OnPlayerDeath( INetPlayer player, INetPlayer performer ) {
            // Remove does nothing when the player is not in the list.
            ActivePlayers.Remove( player ); 
            base.OnPlayerDeath( player, performer );
        }
    }
}
