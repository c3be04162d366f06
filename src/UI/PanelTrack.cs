/*
 * Shows the lanes and the units running on them, matched to the slot data. Start subscribes
 * UpdateWays to slot collection changes and runs it once. UpdateWays sets each existing lane's
 * opacity, adds lanes up to the Spawns count, then calls UpdateSlots. UpdateSlots places a running
 * unit on a free lane for each newly busy slot and removes the units of slots no longer busy.
 * Drops on the panel go through the drag-and-drop controller, just as on a single lane.
 */
namespace CyreLor.UI
{
    using System.Collections;
    using System.Collections.Generic;
    using CyreLor;
    using TMPro;
    using UnityEngine;

    public class PanelTrack : UIBase, IDroppableObject
    {
        #region Fields

        [SerializeField] private Transform                 waysRoot;
        private DataSlots                                   dataSlots;
        private List<ItemWayMergeGames>                     ways;
        private int                                         lastFramesCount;
        /// <summary>
        /// Maps each busy slot to the unit item created for it. This is how UpdateSlots tells new
        /// busy slots from ones already shown.
        /// </summary>
        private Dictionary<DataSlot, ItemUnitSpawnMergeGames> items = new Dictionary<DataSlot, ItemUnitSpawnMergeGames>();
        /// <summary>
        /// True only during the first UpdateSlots pass, and passed to the units created then.
        /// </summary>
        private bool                                        firstUpdate = true;
        #endregion

        #region Methods

        #region MonoBehaviour

            private void Start()
            {
                this.dataSlots = this.GetDatas<DataSlots>(ReferenceType.Slots);

                if(this.dataSlots != null)
                {
                    this.dataSlots.OnChangedCollection += this.UpdateWays;
                    this.UpdateWays();
                }
            }
            private void OnDestroy() 
            {
                if(this.dataSlots != null)
                {
                    this.dataSlots.OnChangedCollection -= this.UpdateWays;
                }
            }
            #endregion
            private void UpdateWays()
            {
                // The busy count is used only for the flag given to newly created lanes.
                var busy = 0;
                foreach(DataSlot slot in this.dataSlots.Items)
                {
                    if(slot.UnitId.IsNullOrEmpty()) continue;
                    if(slot.State == UnitState.Busy)
                    {
                        busy++;
                    }
                }
                if(this.ways == null)
                {
                    this.ways = new List<ItemWayMergeGames>();
                }
                if( this.ways.Count > 0)
                {
                    for(int i = 0;i < this.ways.Count; i++)
                    {
                        // Each lane's opacity follows whether it holds a unit.
                        this.ways[i].SetActive(this.ways[i].Unit != null);
                    }
                }
                // Lanes are only added, from the current count up to Spawns. New lane i gets the
                // flag i < busy and its index i, which sets its striped background.
                for(int i = this.ways.Count; i < this.dataSlots.Spawns; i++)
                {
                    this.ways.Add(ExtensionMethods.Create<ItemWayMergeGames>(UIItemType.ItemWay, this.waysRoot, new object[] { i < busy, i }));
                }

                this.UpdateSlots();
            }

            /// <summary>
            /// Picks the middle free lane, so units fill from the centre outward. Example: 5 free
            /// lanes give index 2, 4 give index 2 and 1 gives index 0. Returns null when no lane is
            /// free.
            /// </summary>
            private ItemWayMergeGames GetFreeWay()
            {
                var list = new List<ItemWayMergeGames>();
                foreach(var way in this.ways)
                {
                    if(way.Unit == null)
                    {
                       list.Add(way);
                    }
                }
                return list.Count > 0 ? list[list.Count == 1 ? 0 : list.Count / 2] : null;
            }
            private IEnumerator SetWay(DataSlot dataSlot)
            {
                yield return new WaitForSeconds(Random.Range(0.25f, 1f));
            }
            #endregion

    
        public void OnDrop() => ExtensionsBase.Instance<IDragAndDropController>(StaticType.DragAndDropController).DropObject(this);
        public void OnDropObject(IDraggableObject draggableObject)
        {
            if(draggableObject.Type == DraggableObjectType.Unit)
            {
                if(!this.dataSlots.HasFreeWay) return;
                var itemUnit = (ItemUnitMergeGames)draggableObject;
                itemUnit.PutIntoWay();
            }
        }

        private void UpdateSlots()
        {
           foreach(DataSlot slot in this.dataSlots.Items)
           {
               ItemUnitSpawnMergeGames item = null;
               if(slot.State == UnitState.Busy)
               {
                  // A busy slot with no unit yet gets one on a free lane. The unit receives the
                  // slot, the lane's Way and the first-update flag, and the lane is marked as
                  // occupied.
                  if(!this.items.TryGetValue(slot, out item))
                  {
                      var way = this.GetFreeWay();
                      item = ExtensionMethods.Create<ItemUnitSpawnMergeGames>(UIItemType.ItemUnitSpawn, way.UnitsRoot, new object[] { slot, way.Way, this.firstUpdate });
                      this.items[slot] = item;
                      way.Unit = item;
                      way.SetActive(true);
                  }
               }
               else if(this.items.TryGetValue(slot, out item))
               {
                    // This slot is no longer busy but still has a unit. The lane holding that unit
                    // is freed and dimmed, then the unit is destroyed and removed from the map.
                    foreach(var way in this.ways)
                    {
                        if(way.Unit == item)
                        {
                            way.Unit = null;
                            way.SetActive(false);
                            break;
                        }
                    }
                    item.DestroySelf();
                    this.items.Remove(slot);
               }
           }
           this.firstUpdate = false;
        }
    }
}
