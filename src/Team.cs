/*
 * One team's scoreboard data: id, name, icon, score and players. The score and the player array
 * can be replaced after construction.
 */
using UnityEngine;

namespace CyreLor
{
    public class Team
    {
        private int id;
        public int ID
        {
            get
            {
                return id;
            }
        }


        private string name = string.Empty;
        private string icon = string.Empty;

        private int score;
        public int Score
        {
            get
            {
                return score;
            }
            set
            {
                score = value;
            }
        }


        private Player[] players;
        public Player[] Players
        {
            get
            {
                return players;
            }
            set
            {
                players = value;
            }
        }

        public Team(int id, string name, string icon, int score, Player[] players)
        {
            this.id = id;
            this.name = name;
            this.icon = icon;

            this.score = score;

            // The caller's array reference is stored as given, so later changes to that array show
            // through.
            this.players = players;
        }
    }
}
