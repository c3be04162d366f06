namespace CyreLor
{
    /// <summary>
    /// A loadable resource with an id.
    /// </summary>
    public interface IResource
    {
        int ID { get; }
        string Path { get; }
    }
}
