namespace CyreLor
{
    /// <summary>
    /// Fades renderers while zoomed.
    /// </summary>
    public interface IAlphaTweener : ISubscriber
    {
    }
}
