using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// The items of one shop type in the inventory. MaxSize -1 means no limit.
    /// </summary>
    public interface IInventorySlot
    {
        List<IInventoryItem> Items { get; }
        int MaxSize { get; }
        int CurrentSize { get; }

        /// <summary>
        /// The item added last.
        /// </summary>
        IInventoryItem Current { get; }

        void AddItem(IInventoryItem item);

        void DropItem(IInventoryItem item);
    }
}
