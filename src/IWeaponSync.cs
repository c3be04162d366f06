namespace CyreLor
{
    /// <summary>
    /// Shows a remote player's weapon.
    /// </summary>
    public interface IWeaponSync : ISender, ISubscriber
    {
    }
}
