namespace CyreLor
{
    /// <summary>
    /// A part that takes damage as an int.
    /// </summary>
    public interface IDestructible
    {
        void ApplyDamage(int damage);
    }
}
