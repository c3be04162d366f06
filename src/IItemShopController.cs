namespace CyreLor
{
    /// <summary>
    /// The shop service: performs confirmed operations and keeps the entity shown in detail.
    /// </summary>
    public interface IItemShopController : IStatic
    {
        IShopEntity DetailedEntity { get; set; }
    }
}
