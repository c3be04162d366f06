namespace CyreLor
{
    /// <summary>
    /// A weapon asset: id, class, slot, settings and its models.
    /// </summary>
    public interface IWeaponEntity : IPrefabEntity
    {
        int ID { get; }

        /// <summary>
        /// The id as a string.
        /// </summary>
        string Id { get; }

        string Name { get; }
        string Icon { get; }
        WeaponClass WeaponClass { get; }
        WeaponSlot Slot { get; }
        Settings Settings { get; }

        /// <summary>
        /// Model used in battle.
        /// </summary>
        string PrefabBattle { get; }
    }
}
