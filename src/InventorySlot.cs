/*
 * A slot that holds inventory items of one shop type, with an optional size cap; Inventory reads a
 * negative MaxSize as unlimited. It tracks the newest item as Current and the first earlier item
 * as Alternative.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class InventorySlot : IInventorySlot
    {
        /// <summary>
        /// Leaves Items null; only the two-argument constructor creates the list that CurrentSize
        /// and AddItem rely on.
        /// </summary>
        public InventorySlot() { }

        public InventorySlot(ItemShopType itemType, int maxSize)
        {
            MaxSize = maxSize;
            ItemType = itemType;
            Items = new List<IInventoryItem>();
        }

        public IInventoryItem Current
        {
            get; private set;
        }
        
        public IInventoryItem Alternative
        {
            get;
            private set;
        }

        public ItemShopType ItemType
        {
            get; set;
        }

        public List<IInventoryItem> Items
        {
            get; set;
        }

        public int MaxSize
        {
            get; set;
        }

        public int CurrentSize
        {
            get { return Items.Count; }
        }

        /// <summary>
        /// Current becomes the newly added item, and Alternative the first item already present.
        /// DropItem changes neither, so both can still point at removed items.
        /// </summary>
        public void AddItem(IInventoryItem item)
        {
            if (Items.Count > 0)
            {
                Alternative = Items[0];
            }
            Items.Add(item);
            Current = item;
        }

        public void DropItem(IInventoryItem item)
        {
            Items.Remove(item);
        }
    }
}
