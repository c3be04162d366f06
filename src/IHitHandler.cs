namespace CyreLor
{
    /// <summary>
    /// A child of a unit that hears its hits.
    /// </summary>
    public interface IHitHandler : ISubscriber
    {
    }
}
