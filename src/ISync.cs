namespace CyreLor
{
    /// <summary>
    /// The network sync of a player object: who it is and whether it is this client's.
    /// </summary>
    public interface ISync : ISender
    {
        bool IsLocal { get; }
        int ViewID { get; }
        int Team { get; }
        string NickName { get; }
    }
}
