namespace CyreLor
{
    /// <summary>
    /// A customization slot row of the equipment window.
    /// </summary>
    public interface IItemCustomizationSlot : IUIItem
    {
        /// <summary>
        /// Shows the slot's current item again.
        /// </summary>
        void UpdateInfo();
    }
}
