namespace CyreLor
{
    /// <summary>
    /// A hero asset with its settings and primary weapon.
    /// </summary>
    public interface IUnitEntity
    {
        string Name { get; }
        string Icon { get; }
        UIItemType ItemType { get; }
        Settings Settings { get; }
        IWeaponEntity PrimaryWeapon { get; }
    }
}
