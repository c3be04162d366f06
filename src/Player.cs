/*
 * A read-only snapshot of one player's scoreboard entry: ping, login, rank, frags, deaths, team,
 * credits, respawns and the local flag. The constructor fixes every value, so an update needs a
 * new Player.
 */
using UnityEngine;

namespace CyreLor
{
    public class Player
    {
        private float ping;
        public float Ping
        {
            get
            {
                return ping;
            }
        }

        private string login = string.Empty;
        public string Login
        {
            get
            {
                return login;
            }
        }

        private int rank;
        public int Rank
        {
            get
            {
                return rank;
            }
        }


        private int frags;
        public int Frags
        {
            get
            {
                return frags;
            }
        }


        private int deaths;
        public int Deaths
        {
            get
            {
                return deaths;
            }
        }


        private bool local;
        public bool Local
        {
            get
            {
                return local;
            }
        }


        private int team;
        public int Team
        {
            get
            {
                return team;
            }
        }


        private int credits;
        public int Credits
        {
            get
            {
                return credits;
            }
        }

        private int respawns;
        public int Respawns
        {
            get
            {
                return respawns;
            }
        }

        /// <summary>
        /// Credits and respawns are optional and default to 0.
        /// </summary>
        public Player(float ping, string login, int rank, int frags, int deaths, bool local, int team, int credits = 0, int respawns = 0)
        {
            this.ping = ping;
            this.rank = rank;
            this.login = login;
            this.frags = frags;
            this.deaths = deaths;
            this.local = local;
            this.team = team;
            this.credits = credits;
            this.respawns = respawns;
        }
    }
}
