namespace CyreLor
{
    /// <summary>
    /// Keeps crashable objects by id and destroys them over the network.
    /// </summary>
    public interface ICrashableContainer : IStatic
    {
        void AddCrashableObject(ICrashable obj);
        bool DestroyRequest(int id);
    }
}
