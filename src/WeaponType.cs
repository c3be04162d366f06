namespace CyreLor
{
    /// <summary>
    /// The weapon logic WeaponLogic.Create builds.
    /// </summary>
    public enum WeaponType
    {
        Melee,
        Ray,
        Shell,
        Grenader,
        Spawner
    }
}
