using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The match service: the current unit, the players in the round, team materials and unit
    /// preparation.
    /// </summary>
    public interface IGameManager : IStatic
    {
        IUnitController Current { get; }
        Transform CurrentTransform { get; }
        void SetCurrent(IUnitController controller);
        IUnitController GetAngleTech(IUnitController unit);
        void AddController(IUnitController unit);
        void RemoveController(IUnitController unit);
        int GetPosition(IPlayer player);
        void AddPlayer(GameObject player);
        void RemovePlayer(GameObject player);
        Material GetMaterial(int team);
        IUnitController PrepareToBattle(GameObject go, string dataUnitId, bool isMe, int team);
    }
}
