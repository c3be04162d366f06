namespace CyreLor
{
    /// <summary>
    /// Loads and instantiates resources by id.
    /// </summary>
    public interface IResourcesContainer
    {
    }
}
