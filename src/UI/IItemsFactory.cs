namespace CyreLor.UI
{
    /// <summary>
    /// Builds UI items from their prefabs.
    /// </summary>
    public interface IItemsFactory
    {
    }
}
