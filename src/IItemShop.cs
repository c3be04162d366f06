namespace CyreLor
{
    /// <summary>
    /// A shop card in the UI.
    /// </summary>
    public interface IItemShop : IUIItem
    {
        string Name { get; set; }
        ItemShopType ItemShopType { get; set; }
        bool IsScroolItem { get; set; }

        void Active(bool enable);

        /// <summary>
        /// Moves the card to the front of its list.
        /// </summary>
        void ToFirst();

        void SetCurrentBorder(bool bordered);

        void SetShopItemStateIcon(IShopEntity entity);

        void ResetNewStatus();

        void ResetIcons();
    }
}
