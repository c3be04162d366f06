using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// Net events of a game played on this client alone: there are no other clients, so RaiseEvent
    /// reaches nobody, RaiseEventAll comes straight back to the subscribers as
    /// NetMessageReceive(netEvent, parameters...), and the containers' destroy and fracture
    /// requests come back as their receipts.
    /// </summary>
    public class NetEventsDispatcher : StaticBehaviour, INetEventsDispatcher
    {
        public override StaticType StaticType => StaticType.NetEventsDispatcher;

        public override void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.DestroyObjectRequest:
                    Event(Message.DestroyObjectReceive, parameters);
                    break;
                case Message.FracturedRequest:
                    Event(Message.FracturedReceive, parameters);
                    break;
            }
        }

        public void RaiseEvent(NetEvent netEvent, params object[] parameters)
        {
        }

        public void RaiseEventAll(NetEvent netEvent, params object[] parameters)
        {
            // A death is raised with the view ids of the dead and the performer; the rules read
            // the players with those ids. An id no player has (-1: no performer) is handed on as
            // it came, as the receivers' logs take no null.
            if (netEvent == NetEvent.PlayerDead)
            {
                parameters = new object[] { Player(parameters.Get<int>(0)), Player(parameters.Get<int>(1)) };
            }
            var message = new List<object>(parameters.Length + 1) { netEvent };
            message.AddRange(parameters);
            Event(Message.NetMessageReceive, message.ToArray());
        }

        private static object Player(int viewId)
        {
            foreach (SimpleNetPlayer player in FindObjectsOfType<SimpleNetPlayer>())
            {
                if (player.Sync.ViewID == viewId)
                {
                    return player;
                }
            }
            return viewId;
        }
    }
}
