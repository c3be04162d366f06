using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// A player of the room: identity, team and ownership.
    /// </summary>
    public interface INetPlayer : ISender
    {
        bool IsMine { get; }
        bool IsLocal { get; }
        int PlayerID { get; }
        int TeamID { get; set; }
        string NickName { get; }
        Vector3 LookPoint { get; }
        Transform Transform { get; }
        ISync Sync { get; }
    }
}
