using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The connector of a game played on this client alone: the battle map, once loaded, creates
    /// the room, with this client as its master, and a player spawned in it is a unit that the
    /// units loader makes (a bot with its AI), whose team is the one its model carries.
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
        /// The room is created once the battle map has loaded (the UI passes LevelLoaded on), so
        /// that its units are in that scene; a disconnect leaves it.
        /// </summary>
        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);
            switch (message)
            {
                case Message.LevelLoaded:
                    if (parameters.Get<bool>(0) && playersCount == 0)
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
