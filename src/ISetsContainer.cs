namespace CyreLor
{
    /// <summary>
    /// The service that holds the cloak sets.
    /// </summary>
    public interface ISetsContainer : IStatic
    {
    }
}
