namespace CyreLor
{
    /// <summary>
    /// Holds messages back until a window closes, then hands them one at a time to their emitter.
    /// </summary>
    public interface IEventsQueue : IStatic
    {
        void AddToQueue(StaticType emitter, Message message, bool immediate, params object[] parameters);

        void RemoveFromQueue(Page page);

        void SendFromQueue();
    }
}
