namespace CyreLor
{
    /// <summary>
    /// Raises network events; RaiseEventAll also delivers to the sender.
    /// </summary>
    public interface INetEventsDispatcher : IStatic
    {
        void RaiseEvent(NetEvent netEvent, params object[] parameters);
        void RaiseEventAll(NetEvent netEvent, params object[] parameters);
    }
}
