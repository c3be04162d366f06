namespace CyreLor
{
    /// <summary>
    /// Receives the messages of the senders it is subscribed to.
    /// </summary>
    public interface ISubscriber : IDescription
    {
        void Reaction(Message message, params object[] parameters);
    }
}
