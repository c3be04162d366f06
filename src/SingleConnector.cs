using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The connector of a game played on this client alone: going to battle creates the room at
    /// once, with this client as its master, and a player spawned in it is a unit that the units
    /// loader makes (a bot with its AI), whose team is the one its model carries.
    /// </summary>
    public class SingleConnector : StaticBehaviour, IConnector
    {
        [SerializeField] private int maxPlayersCount = 6;
        [SerializeField] private int unitId = 1;

        private int playersCount;

        public override StaticType StaticType => StaticType.Connector;

        public int MaxPlayersCount => maxPlayersCount;

        public int PlayersCount => playersCount;

        public bool IsMaster => true;

        /// <summary>
        /// ToBattle comes from the UI and from the scene manager, so the room is created once, by
        /// the first; a disconnect leaves it.
        /// </summary>
        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);
            switch (message)
            {
                case Message.ToBattle:
                    if (playersCount == 0)
                    {
                        playersCount = 1;
                        Event(Message.CreateRoom);
                    }
                    break;
                case Message.Disconnect:
                    playersCount = 0;
                    break;
            }
        }

        public GameObject SpawnWithTeam(bool bot, string weaponId = null)
        {
            playersCount++;
            return StaticType.UnitsLoader.Instance<UnitsLoader>().Create(unitId, true, bot);
        }

        public void CheckOnStart()
        {
        }

        private void Start()
        {
            StaticType.UI.AddSubscriber(this);
        }
    }
}
