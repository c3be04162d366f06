namespace CyreLor.UI
{
    /// <summary>
    /// Something that builds objects from prefabs.
    /// </summary>
    public interface IFactory
    {
    }
}
