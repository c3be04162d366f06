using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Stored data of a weapon.
    /// </summary>
    public interface IWeaponData
    {
        int Id { get; }
        string Name { get; }
        Sprite IconSprite { get; }
    }
}
