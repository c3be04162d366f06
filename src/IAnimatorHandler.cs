namespace CyreLor
{
    /// <summary>
    /// Turns input and controller messages into animation messages for the animator system.
    /// </summary>
    public interface IAnimatorHandler : ISender, ISubscriber
    {
        void SetSender(ISender sender);
    }
}
