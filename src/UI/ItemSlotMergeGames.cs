/*
 * A grid cell that either wraps a unit slot or, when no DataSlot is passed, acts as an add-slot
 * button that requests the VIP page. It mirrors its DataSlot: on every change event it rebuilds or
 * refreshes the child unit view and dims the cell while its unit is Busy. As a drop target it
 * hands drops to the drag-and-drop controller. OnDropObject then moves a dragged unit from its
 * source slot into this slot if the slot is empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemSlotMergeGames : UIBase, IUIItem, IDroppableObject
    {
        [SerializeField]
        LayoutElement layoutElement;

        [SerializeField]
        Image normalSlot;

        [SerializeField]
        Image addSlot;

        [SerializeField]
        RectTransform unitRoot;

        [SerializeField]
        CanvasGroup canvasGroup;

        [SerializeField]
        Button button;

        private ItemUnitMergeGames unit;

        /// <summary>
        /// Index of the sound, chosen from the UI mixer, that plays when a unit is put into this
        /// slot.
        /// </summary>
        [SerializeField]
        [SoundMixerSelector(SoundMixer.UI)]
        private int soundPutUnitToSlot = 13;


        public DataSlot DataSlot { get; private set; }

        public int ID { get => throw new System.NotImplementedException(); set => throw new System.NotImplementedException(); }

        public UIItemType ItemType
        {
            get
            {
                return UIItemType.ItemSlot;
            }
        }

        public void DestroySelf()
        {
            Destroy(this.gameObject);
        }

        /// <summary>
        /// Reads the preferred width and height from int parameters 0 and 1, and the DataSlot. A
        /// null slot shows the add image, names the object Slot[+] and is the only case that wires
        /// the click handler.
        /// </summary>
        public void Initialize(object[] parameters)
        {
            this.layoutElement.preferredWidth = parameters.Get<int>(0);
            this.layoutElement.preferredHeight = parameters.Get<int>(1);
            this.DataSlot = parameters.Get<DataSlot>(0);

            if (this.DataSlot != null)
            {
                this.DataSlot.OnChangedItem += OnChangeItem;
            }

            normalSlot.gameObject.SetActive(this.DataSlot != null);
            addSlot.gameObject.SetActive(this.DataSlot == null);

            // Draws the initial state before any change event arrives.
            OnChangeItem();

            if (this.DataSlot != null)
            {
                this.name = $"Slot[{this.DataSlot.Id}]";
            }
            else
            {
                this.name = this.name = "Slot[+]";
            }

            if (button != null && this.DataSlot == null)
            {
                button.onClick.AddListener(OnClick);
            }
        }

        private void OnDestroy()
        {
            if (this.DataSlot != null)
            {
                this.DataSlot.OnChangedItem -= OnChangeItem;
            }
        }

        private void OnClick()
        {
            if (this.DataSlot == null)
            {
                ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.VIP);
            }
        }

        /// <summary>
        /// Recreates the unit view when none exists or when the slot's unit id differs from the one
        /// shown; otherwise it only refreshes the existing view's info.
        /// </summary>
        private void OnChangeItem()
        {
            if (unit == null || unit.UnitId != this.DataSlot.UnitId)
            {
                if (unit != null)
                {
                    unit.DestroySelf();
                    unit = null;
                }

                if (this.DataSlot != null && this.DataSlot.UnitId != null)
                {
                    unit = ExtensionMethods.Create<ItemUnitMergeGames>(UIItemType.ItemUnit, unitRoot, this.DataSlot);
                }
            }
            else if (unit != null)
            {
                unit.UpdateInfo();
            }

            if (canvasGroup != null)
            {
                // Alpha is 0.3 when the slot holds a unit in the Busy state, and 1 otherwise.
                canvasGroup.alpha = this.DataSlot != null && !DataSlot.UnitId.IsNullOrEmpty() && this.DataSlot.State == UnitState.Busy ? 0.3f : 1f;
            }
        }

        public void Move(int index)
        {

        }

        public void OnDrop()
        {
            ExtensionsBase.Instance<IDragAndDropController>(StaticType.DragAndDropController).DropObject(this);
        }

        /// <summary>
        /// Ignores the drop on the add cell, on an occupied slot, or while the tutorial is not
        /// completed.
        /// </summary>
        public void OnDropObject(IDraggableObject draggableObject)
        {
            if (this.DataSlot == null)
            {
                return;
            }

            if (this.DataSlot.UnitId != null)
            {
                return;
            }
            if (this.DataTutorial.IsCompleted == false)
            {
                return;
            }
            if (draggableObject.Type == DraggableObjectType.Unit)
            {
                ItemUnitMergeGames unitItem = ((ItemUnitMergeGames)draggableObject);

                // This slot takes the unit id first and the source slot is cleared second, so the
                // id is read before it is removed.
                this.DataSlot.SetUnit(unitItem.DataSlot.UnitId, UnitAction.Moved);
                unitItem.DataSlot.SetUnit(null, UnitAction.Removed);
                ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundPutUnitToSlot);
            }
        }
    }
}
