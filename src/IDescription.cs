namespace CyreLor
{
    /// <summary>
    /// A readable name for logs, shared by senders and subscribers.
    /// </summary>
    public interface IDescription
    {
        string Description { get; }
    }
}
