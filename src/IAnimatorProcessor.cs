namespace CyreLor
{
    /// <summary>
    /// First-person hands animator: plays requested animations and reports when they end.
    /// </summary>
    public interface IAnimatorProcessor : ISender, ISubscriber
    {
    }
}
