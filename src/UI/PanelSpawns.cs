/*
 * Shows how many spawn positions are in use. Initial subscribes UpdateSpawns to slot collection
 * changes, creates the indicator list and draws it once. UpdateSpawns counts busy units and adds
 * indicators up to the Spawns total. It marks the first busy indicators and refreshes the
 * "busy/total" text.
 */
namespace CyreLor.UI
{
    using System.Collections.Generic;
    using CyreLor;
    using CyreLor.ATTRIBUTES;
    using TMPro;
    using UnityEngine;

    public class PanelSpawns : UIBase
    {
        #region Fields

        [SerializeField] private TextMeshProUGUI info;
        [SerializeField] private Transform       spawnsRoot;
        [SerializeField] private Color           colorAvailable;
        [SerializeField] private Color           colorNotAvailable;
        private List<ItemSpawnMergeGames>        spawns;
        private DataSlots                        dataSlots;
        private int                              lastFramesCount;
        private long                             lastBusy;
        private long                             lastMax;
        #endregion

        #region Methods

        #region MonoBehaviour

        private void Start()
        {
            this.Initial();
        }

        private void OnDestroy()
        {
            if(this.dataSlots != null)
            {
                this.dataSlots.OnChangedCollection -= this.UpdateSpawns;
            }
        }
       #endregion
        private void Initial()
        {
            this.dataSlots = this.GetDatas<DataSlots>(ReferenceType.Slots);

            if(this.dataSlots != null)
            {
               this.dataSlots.OnChangedCollection += this.UpdateSpawns;
               this.spawns = new List<ItemSpawnMergeGames>();
               this.UpdateSpawns();
            }
        }

        private void UpdateSpawns()
        {
            var busy = 0;
            foreach(DataSlot slot in this.dataSlots.Items)
            {
                // Slots without a unit are skipped; among the rest, only those in the Busy state
                // are counted.
                if(slot.UnitId.IsNullOrEmpty()) continue;
                if(slot.State == UnitState.Busy)
                {
                    busy++;
                }
            }
            var curMax = this.spawns.Count;
            // The indicator list only grows. When Spawns rises by delta, delta new indicators are
            // created; a smaller Spawns creates none.
            if(curMax != this.dataSlots.Spawns)
            {
                var delta = this.dataSlots.Spawns - curMax;
                for(int i = 0; i < delta; i++)
                {
                    this.spawns.Add(ExtensionMethods.Create<ItemSpawnMergeGames>(UIItemType.ItemSpawn, this.spawnsRoot, new object[] { i < busy }));
                }
            }
            for(int i = 0;i < this.spawns.Count; i++)
            {
               // Every indicator is initialized again so the first busy ones show as used.
               // Example: busy 2 with three indicators gives true, true, false.
               this.spawns[i].Initialize(new object[]{ i < busy });
            }
            // The text and colour change only when busy or Spawns differ from the last values
            // shown. Full use, where busy equals Spawns, uses colorNotAvailable.
            if(this.lastBusy != busy || this.lastMax != this.dataSlots.Spawns)
            {
               this.lastBusy = busy;
               this.lastMax = this.dataSlots.Spawns;
               this.info.text = $"{busy}/{this.dataSlots.Spawns}";
               this.info.color = busy == this.dataSlots.Spawns ? this.colorNotAvailable : this.colorAvailable;
            }
        }
        #endregion
    }
}
