/*
 * Plain team record holding an ID, a score and a player list. The constructor starts the list
 * empty, so Players is non-null unless it is reassigned.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor {
    public class TeamNet {
        public TeamNet() {
            Players = new List<INetPlayer>();
        }

        public int ID {
            get;
            set;
        }

        public List<INetPlayer> Players {
            get;
            set;
        }

        public int Score {
            get;
            set;
        }
    }
}
