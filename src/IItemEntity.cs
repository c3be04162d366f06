namespace CyreLor
{
    /// <summary>
    /// An item asset.
    /// </summary>
    public interface IItemEntity
    {
    }
}
