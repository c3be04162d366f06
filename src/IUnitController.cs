using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// A controllable unit: who owns it, its team, AI, settings and weapons.
    /// </summary>
    public interface IUnitController : ISender, ISubscriber
    {
        bool IsMine { get; }
        int Team { get; }
        IAI AI { get; set; }
        string Name { get; }
        Transform Transform { get; }
        ISettingsContainer SettingsContainer { get; }
        IWeaponSwitcher WeaponSwitcher { get; }
        void AddSubscriberToWeapons(ISubscriber subscriber);
    }
}
