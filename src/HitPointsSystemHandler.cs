/*
 * Exposes a networked player's player id, team id and local ownership for the hit point system.
 * Each value is read from an INetPlayer component on the same object, found on first use and
 * cached afterwards. As a subscriber it ignores every message, because its switch has no cases.
 */
using UnityEngine;

namespace CyreLor
{
    public class HitPointsSystemHandler : MonoBehaviour, IHitPointsSystemHandler
    {
        private INetPlayer netPlayer;
        private INetPlayer NetPlayer
        {
            get
            {
                if(netPlayer == null)
                {
                    netPlayer = GetComponent<INetPlayer>();
                }
                return netPlayer;
            }
        }

        public int OwnerID => NetPlayer.PlayerID;

        public int Team => NetPlayer.TeamID;

        public bool IsMine => NetPlayer.IsMine;

        #region ISubscriber
        public string Description
        {
            get => "[HitPointsSystemHandler] " + name;
            set
            {
                name = value;
            }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {

            }
        }
        #endregion
    }
}
