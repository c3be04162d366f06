/*
 * Builds the grid of slot items from the slots data and keeps it matched to that collection.
 * Initial, called from Start, loads the VIP purchase, slots data and main tutorial data,
 * subscribes UpdateSlots to slot collection changes and builds the grid once. OnDestroy removes
 * that subscription. UpdateSlots destroys every slot, row and the extra "plus" slot, works out a
 * near-square grid, then fills rows in order. The Dictionary property maps each slot's data to its
 * item, so other panels can find a slot's transform.
 */
namespace CyreLor
{
    using System.Collections.Generic;
    using CyreLor.UI;
    using CyreLor.ATTRIBUTES;
    using UnityEngine;
    using UnityEngine.UI;

    public class PanelSlots : UIBase
    {
        #region Fields
        [SerializeField] private RectTransform  root;
        [SerializeField] private string         dataVipId = "zalrarel.mergeship.purchases.vip";
        [SerializeField] private VerticalLayoutGroup verticalLayoutGroup;
        List<IUIItem>                           slotsRows;
        private DataPurchase                    dataVip;
        private DataSlots                       dataSlots;
        private DataTutorial                    dataTutorial;
        private List<ItemSlotMergeGames>        slots;
        private ItemSlotMergeGames              slotPlus;
        private int                             countInRow;
        private Dictionary<DataSlot, ItemSlotMergeGames> dictionary;
        /// <summary>
        /// The map is refilled from the current slot list on every read. Entries are only added or
        /// overwritten here, never removed.
        /// </summary>
        public Dictionary<DataSlot, ItemSlotMergeGames> Dictionary {
            get {
                if (this.dictionary is null) this.dictionary = new Dictionary<DataSlot, ItemSlotMergeGames>();
                foreach(var slot in this.slots)
                {
                    this.dictionary[slot.DataSlot] = slot;
                }
                return this.dictionary;
            }
        }
        #endregion

        #region Methods
        #region MonoBehaviour
        private void Start()
        {
            this.Initial();
        }
        private void Initial()
        {
            this.slotsRows = new List<IUIItem>();
            this.slots = new List<ItemSlotMergeGames>();
            this.dataVip = ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, this.dataVipId);
            this.dataSlots = ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots);
            this.dataTutorial = ExtensionsBase.GetData<DataTutorial>(ReferenceType.Tutorials, "tutorials.main");
            if(this.dataSlots != null)
            {
                this.dataSlots.OnChangedCollection += this.UpdateSlots;
                this.UpdateSlots();
            }
        }

        private void OnDestroy()
        {
            if(this.dataSlots != null)
            {
                this.dataSlots.OnChangedCollection -= this.UpdateSlots;
            }
        }

        private void UpdateSlots()
        {
            // The grid is rebuilt only when the number of data slots differs from the number of
            // shown slots. A change that keeps the count leaves the grid as it is.
            if(this.slots.Count == this.dataSlots.Items.Count) return;

            if(this.slots != null)
            {
                foreach(var slot in this.slots)
                {
                    slot.DestroySelf();
                }
                this.slots.Clear();
            }
            if(this.slotsRows != null)
            {
                foreach(var slot in this.slotsRows)
                {
                    slot.DestroySelf();
                }
                this.slotsRows.Clear();
            }
            if(this.slotPlus != null)
            {
                this.slotPlus.DestroySelf();
                this.slotPlus = null;
            }
            // While the slot count is below MaxSlots, one extra cell is reserved in the layout for
            // the plus slot.
            var isMax = this.dataSlots.Items.Count >= this.dataSlots.Reference.MaxSlots;
            var count = isMax ? this.dataSlots.Items.Count : this.dataSlots.Items.Count + 1;
            // The grid has ceil(sqrt(count)) rows, at least 1, and ceil(count / rows) cells per
            // row. Example: 5 slots below the max give a count of 6, so 3 rows of 2.
            var size = Mathf.Sqrt(count);
            var rows = Mathf.Max(Mathf.CeilToInt(size), 1);
            var itemsInRow = Mathf.CeilToInt(count / (float)rows);
            // Each cell gets the root rect's size minus the spacing between cells, divided by the
            // number of cells. The layout group's spacing is used for both directions. Example:
            // width 600, spacing 10 and 2 per row give (600 - 10) / 2 = 295.
            var width = (int)((this.root.rect.width - this.verticalLayoutGroup.spacing * (itemsInRow - 1)) / itemsInRow);
            var height = (int)((this.root.rect.height - this.verticalLayoutGroup.spacing * (rows - 1)) / rows);
            var minSize = Mathf.Min(width, height);
            // With five or fewer slots, cells are made square using the smaller of width and
            // height.
            if(this.dataSlots.Items.Count <= 5)
            {
                width = minSize;
                height = minSize;
            }
            // countInRow counts the cells in the current row. A new row starts once it reaches
            // itemsInRow.
            this.countInRow = 0;
            var itemslotRow = this.CreateRow();
            foreach(Data slot in this.dataSlots.Items)
            {
                if(this.countInRow >= itemsInRow)
                {
                    itemslotRow = this.CreateRow();
                    this.countInRow = 0;
                }
                this.slots.Add(this.CreateSlot(itemslotRow, slot, width, height));
                this.countInRow++;
            }
            // The plus slot, created with null data, appears only when there is no VIP purchase
            // and the main tutorial is completed. It goes into a new row if the last row is full.
            if(this.dataVip.Count == 0 && this.dataTutorial.IsCompleted)
            {
                if(this.countInRow >= itemsInRow)
                {
                    itemslotRow = this.CreateRow();
                }
                this.slotPlus = this.CreateSlot(itemslotRow, null, width, height);
            }
            else if(this.slotPlus != null)
            {
                this.slotPlus.DestroySelf();
                this.slotPlus = null;
            }
        }

        private void UpdateVIP()
        {

        }

        /// <summary>
        /// Creates a slot under the given row, passing the slot data (null for the plus slot),
        /// width and height as its initialize parameters.
        /// </summary>
        private ItemSlotMergeGames CreateSlot(ItemSlotsRowMergeGames slotRow, Data slot, int width, int height)
        {
            var item = ExtensionMethods.Create<ItemSlotMergeGames>(UIItemType.ItemSlot, slotRow.transform, new object[] { slot, width, height });
            return item;
        }
        #endregion

        /// <summary>
        /// Each row is created under root, gets its index (the current row count) and is then
        /// recorded in slotsRows.
        /// </summary>
        private ItemSlotsRowMergeGames CreateRow()
        {
            var item = ExtensionMethods.Create<ItemSlotsRowMergeGames>(UIItemType.ItemSlotsRow, this.root, new object[] { this.slotsRows.Count });
            this.slotsRows.Add(item);
            return item;
        }
        #endregion
    }
}
