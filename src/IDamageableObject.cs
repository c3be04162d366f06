namespace CyreLor
{
    /// <summary>
    /// An object that hurts players who touch it.
    /// </summary>
    public interface IDamageableObject : ISubscriber
    {
    }
}
