namespace CyreLor
{
    /// <summary>
    /// A category tab of the shop window.
    /// </summary>
    public interface IShopTabs
    {
        ItemShopType ItemType { get; }

        void SetEnabled(bool state);

        void Collapse();
    }
}
