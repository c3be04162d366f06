namespace CyreLor
{
    /// <summary>
    /// An item of the shop with its purchase state and the operations on it.
    /// </summary>
    public interface IShopEntity
    {
        int ID { get; }
        string Name { get; }
        string Title { get; }
        string Description { get; }
        string Icon { get; }
        int Level { get; }
        Cost Cost { get; }
        bool IsAvailable { get; }
        bool IsNew { get; set; }
        ItemShopState State { get; set; }
        ItemShopType ItemShopType { get; }
        UIItemType ItemType { get; }
        WeaponSlot Slot { get; }

        bool IsBuyAvailable();

        void Buy();

        void Sell();

        void Select();

        void Deselect();

        void Unlock();

        /// <summary>
        /// Re-rates the item against the player's rank.
        /// </summary>
        void SetEntityStatus();
    }
}
