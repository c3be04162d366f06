using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// Sends messages to its subscribers; each subscriber gets the message through its Reaction.
    /// </summary>
    public interface ISender : IDescription
    {
        List<ISubscriber> Subscribers { get; }

        void AddSubscriber(ISubscriber subscriber);

        void RemoveSubscriber(ISubscriber subscriber);

        void Event(Message message, params object[] parameters);
    }
}
