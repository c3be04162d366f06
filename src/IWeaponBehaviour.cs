namespace CyreLor
{
    /// <summary>
    /// A weapon component: settings, data and owner.
    /// </summary>
    public interface IWeaponBehaviour : ISender, ISubscriber
    {
        int PerformerId { get; set; }
        IWeaponData WeaponData { get; }
        ISettingsContainer SettingsContainer { get; }
    }
}
