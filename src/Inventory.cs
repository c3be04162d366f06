/*
 * Holds a unit's items, grouped into slots by ItemShopType and also kept in one flat list that
 * gives the weight total. TrySetItem and Change check a limit of 50 weight units before calling
 * AddItem, which creates an unlimited slot when a type has none. DropItem takes an item out of
 * both its slot and the flat list and calls the item's Drop. GetConsumable lowers a consumable's
 * count and drops it once it is used up. Pressing the Inventory button asks the UI to open the
 * inventory page for this component.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class Inventory : MonoBehaviour, IInventory, ISubscriber
    {
        private List<IInventoryItem> allItems;
        private Dictionary<ItemShopType, IInventorySlot> items;
        /// <summary>
        /// Limit on the sum of item Weight values; CurrentWeight is summed again from AllItems at
        /// every check.
        /// </summary>
        private int weight = 50;

        private List<IInventoryItem> AllItems
        {
            get
            {
                if (allItems == null)
                {
                    allItems = new List<IInventoryItem>();
                }

                return allItems;
            }
        }

        private Dictionary<ItemShopType, IInventorySlot> Items
        {
            get
            {
                if (items == null)
                {
                    items = new Dictionary<ItemShopType, IInventorySlot>();
                }

                return items;
            }
        }

        /// <summary>
        /// Summed on every call. A Consumable stack adds 1 whatever its Count.
        /// </summary>
        private int CurrentWeight
        {
            get
            {
                int totalItemScore = 0;
                for (int i = 0; i < AllItems.Count; i++)
                {
                    totalItemScore += AllItems[i].Weight;
                }
                return totalItemScore;
            }
        }

        #region Implementation of ISubscriber

        public string Description
        {
            get
            {
                return "[Inventory] " + name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Only the Inventory key in Down mode does anything; all other messages and keys are
        /// ignored.
        /// </summary>
        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Button:
                    var key = parameters.Get<ButtonKey>(0);
                    if (key != ButtonKey.Inventory)
                    {
                        break;
                    }
                    if (parameters.Get<ButtonMode>(0) == ButtonMode.Down)
                    {
                        StaticType.UI.Reaction(Message.RequestPage, Page.Inventory, this);
                    }
                    break;
            }
        }


        #endregion

        /// <summary>
        /// Size caps: 2 items in the primary slot, 1 in the secondary slot, and -1 for consumables,
        /// which TrySetItem treats as no limit.
        /// </summary>
        public void Init()
        {
            Items[ItemShopType.ItemPrimary] = new InventorySlot(ItemShopType.ItemPrimary, 2);
            Items[ItemShopType.ItemSecondary] = new InventorySlot(ItemShopType.ItemPrimary, 1);
            Items[ItemShopType.ItemConsumable] = new InventorySlot(ItemShopType.ItemPrimary, -1);
        }

        /// <summary>
        /// The id must be present in the consumable slot, and the item found there is cast to
        /// Consumable. Returns the remaining count, which can be zero or negative once the stack is
        /// used up and dropped. For example, count 3 with need 5 leaves -2: the item is dropped and
        /// -2 is returned.
        /// </summary>
        public int GetConsumable(int id, int need)
        {
            Consumable item = (Consumable)GetItem(ItemShopType.ItemConsumable, id);
            item.Count -= need;
            if (item.Count <= 0)
            {
                DropItem(item);
            }

            return item.Count;
        }

        /// <summary>
        /// Returns null when the type has no slot (which is logged) or when no item in it has the
        /// id; the first match wins.
        /// </summary>
        public IInventoryItem GetItem(ItemShopType type, int id)
        {
            IInventorySlot slot = null;
            if (!Items.TryGetValue(type, out slot))
            {
                Debug.LogErrorFormat(this, "Slot is absent: '{0}'", type);
                return null;
            }

            return slot.Items.Find(x => x.Id == id);
        }

        /// <summary>
        /// Checks run in this order: weight limit, slot exists, item not already there, capacity.
        /// The weight check runs before any item is displaced, so the item about to be dropped
        /// still counts toward the limit.
        /// </summary>
        public bool TrySetItem(IInventoryItem item, bool force)
        {
            Debug.LogFormat(this, "[{0}] try to get Item: [{1}]",
                name.FormatString("color:cyan"), item.ToString().FormatString("color:green"));
            if (CurrentWeight + item.Weight > weight)
            {
                Debug.LogErrorFormat(this, "Item is too heavy: '{0}' from '{1}'", item.Weight, CurrentWeight);
                return false;
            }

            IInventorySlot slot = null;
            if (!Items.TryGetValue(item.ItemType, out slot))
            {
                Debug.LogErrorFormat(this, "Slot is absent: '{0}'", item.ItemType);
                return false;
            }

            if (slot.Items.Contains(item))
            {
                Debug.LogErrorFormat(this, "Slot contains: '{0}'", item.ToString());
                return false;
            }
            // A negative MaxSize means no limit. A full slot rejects the item unless force is set.
            // With force, the slot's Current (the most recently added item) is dropped first. For
            // example, a primary slot with cap 2 holding two items drops its newest one, then
            // holds two again.
            if (slot.MaxSize >= 0 && slot.CurrentSize + 1 > slot.MaxSize)
            {
                if (!force)
                {
                    return false;
                }

                DropItem(slot.Current);
            }

            AddItem(item);
            return true;
        }

        private void DropItem(IInventoryItem item)
        {
            IInventorySlot slot = null;
            if (!Items.TryGetValue(item.ItemType, out slot))
            {
                Debug.LogErrorFormat(this, "Slot is absent: '{0}'", item.ItemType);

                return;
            }

            slot.DropItem(item);
            AllItems.Remove(item);
            item.Drop();
        }

        /// <summary>
        /// Replaces the whole slot with this item. The weight check credits only the first existing
        /// item's weight, although ClearSlot then removes every item. Cleared items get no Drop
        /// call.
        /// </summary>
        public bool Change(IInventoryItem item)
        {
            IInventorySlot slot = null;
            int weightScore = 0;
            if (Items.TryGetValue(item.ItemType, out slot))
            {
                if (slot.Items.Count > 0)
                {
                    weightScore = slot.Items[0].Weight;
                }
            }

            if (CurrentWeight - weightScore + item.Weight > weight)
            {
                Debug.LogErrorFormat("Item is too heavy: '{0}' from '{1}'", item.Weight, CurrentWeight);
                return false;
            }

            ClearSlot(item.ItemType);
            AddItem(item);
            return true;
        }

        private void ClearSlot(ItemShopType type)
        {
            IInventorySlot slot = null;
            if (!Items.TryGetValue(type, out slot))
            {
                return;
            }

            for (int i = 0; i < slot.Items.Count; i++)
            {
                AllItems.Remove(slot.Items[i]);
            }
            slot.Items.Clear();
        }

        /// <summary>
        /// A slot not created in Init is made here with no size limit, so adding never fails at
        /// this point.
        /// </summary>
        private void AddItem(IInventoryItem item)
        {
            IInventorySlot slot = null;
            if (!Items.TryGetValue(item.ItemType, out slot))
            {
                slot = new InventorySlot(item.ItemType, -1);
                Items[item.ItemType] = slot;
            }

            slot.AddItem(item);
            AllItems.Add(item);
        }
    }
}
