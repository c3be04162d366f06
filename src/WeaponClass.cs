namespace CyreLor
{
    /// <summary>
    /// Weapon class, set as the int "WeaponClass" Animator parameter; None leaves it unchanged.
    /// </summary>
    public enum WeaponClass
    {
        None,
        AssaultRifle,
        Melee,
        Unknown
    }
}
