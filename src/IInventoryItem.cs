namespace CyreLor
{
    /// <summary>
    /// An item the inventory can hold: its id, shop type and weight.
    /// </summary>
    public interface IInventoryItem
    {
        int Id { get; }
        ItemShopType ItemType { get; }
        int Weight { get; }

        /// <summary>
        /// Called when the inventory lets the item go.
        /// </summary>
        void Drop();
    }
}
