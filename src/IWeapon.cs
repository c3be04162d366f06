namespace CyreLor
{
    /// <summary>
    /// The logic of a weapon.
    /// </summary>
    public interface IWeapon : ISender
    {
    }
}
