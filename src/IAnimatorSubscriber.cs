namespace CyreLor
{
    /// <summary>
    /// Listens to a weapon to animate the hands that hold it.
    /// </summary>
    public interface IAnimatorSubscriber : ISubscriber
    {
    }
}
