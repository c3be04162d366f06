namespace CyreLor
{
    /// <summary>
    /// The room master: players by owner id, team damage and damage reports.
    /// </summary>
    public interface IMaster : IStatic
    {
        int Team { get; }
        bool TeamDamage { get; }

        INetPlayer GetPlayerByOwnerID(int ownerId);
        void Damage(int performerId, int viewId, float damage, ColliderType colliderType);
        void RemoveHPSystem(HitPointsSystem hpSystem);
    }
}
