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
            var message = new List<object>(parameters.Length + 1) { netEvent };
            message.AddRange(parameters);
            Event(Message.NetMessageReceive, message.ToArray());
        }
    }
}
