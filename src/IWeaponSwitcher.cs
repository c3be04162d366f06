using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Takes weapons into a unit's hands.
    /// </summary>
    public interface IWeaponSwitcher
    {
        IWeaponBehaviour CurrentWeapon { get; }

        bool GetWeapon(GameObject weapon, bool force);
    }
}
