/*
 * A toggle that also acts as a drop target: dropping a unit on it marks that unit's slot Busy.
 * CheckAvailable limits this so the number of busy, occupied slots stays within the DataSlots
 * spawn count.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemSpawnMergeGames : UIBase, IUIItem, IDroppableObject
    {
        [SerializeField]
        Toggle toggle;

        /// <summary>
        /// Slot collection fetched in Start and scanned by CheckAvailable.
        /// </summary>
        private DataSlots dataSlots;
        
        public int ID
        {
            get { throw new System.NotImplementedException(); }
            set { throw new System.NotImplementedException(); }
        }

        private void Start()
        {
            this.dataSlots = this.GetDatas<DataSlots>(ReferenceType.Slots);
        }

        public UIItemType ItemType
        {
            get
            {
                return UIItemType.ItemSpawn;
            }
        }

        public void DestroySelf()
        {
            Destroy(this.gameObject);
        }

        public void Initialize(params object[] parameters)
        {
            // Sets the toggle from bool parameter 0; SetActive later sets the same toggle.
            this.toggle.isOn = parameters.Get<bool>(0);
        }

        public void SetActive(bool value)
        {
            this.toggle.isOn = value;
        }

        public void Move(int index)
        {
            
        }

        public void OnDrop()
        {
            ExtensionsBase.Instance<IDragAndDropController>(StaticType.DragAndDropController).DropObject(this);
        }

        public void OnDropObject(IDraggableObject draggableObject)
        {
            if (draggableObject.Type == DraggableObjectType.Unit)
            {
                if (CheckAvailable() == false)
                {
                    return;
                }

                ItemUnitMergeGames unit = ((ItemUnitMergeGames)draggableObject);

                DataSlot slot = unit.DataSlot;
                slot.SetState(UnitState.Busy);
            }
        }

        /// <summary>
        /// Counts slots that hold a unit and are Busy; slots without a unit are skipped. For
        /// example, with Spawns at 2, one busy slot gives 2 &gt; 1 and the drop is allowed, while
        /// two busy slots refuse it.
        /// </summary>
        private bool CheckAvailable()
        {
            int spawners = 0;

            foreach (Data item in this.dataSlots.Items)
            {
                DataSlot s = (DataSlot)item;

                if (s.DataUnit == null)
                {
                    continue;
                }

                if (s.State == UnitState.Busy)
                {
                    spawners++;
                }
            }

            return this.dataSlots.Spawns > spawners;
        }
    }
}
