using UnityEngine;

namespace CyreLor {
    [System.Serializable]
    public class TeamDeathmatchProcessor : GameRulesBase {
        public override void OnStartGame() {
            base.OnStartGame();
        }

        /// <summary>
        /// Players are added to their team after the base has registered them. A null player passes
        /// the base check but then throws here.
        /// </summary>
        public override void OnPlayerLoaded( INetPlayer player ) {
            base.OnPlayerLoaded( player );

            GetTeam( player.TeamID ).Players.Add( player );
        }

        public override void OnPlayerDeath(INetPlayer player, INetPlayer performer) {
            base.OnPlayerDeath(player, performer);
            // The performer's team is credited even for a team kill. A null performer returns
            // early in the base and scores nothing here.
            if (performer == null) return;
            IncrementScore(performer.TeamID);
        }

        private void IncrementScore(int id) {
            GetTeam(id).Score++;
            StaticType.UI.Reaction(Message.SetTeamScore, id, GetTeam(id).Score);
        }
    }
}
