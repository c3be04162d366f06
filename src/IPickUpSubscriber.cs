namespace CyreLor
{
    /// <summary>
    /// A child of a pick-up that hears its events.
    /// </summary>
    public interface IPickUpSubscriber : ISubscriber
    {
    }
}
