/*
 * Represents one lane on the track that can hold a running unit and accept dropped units. Start
 * caches the slots data. Initialize and SetActive set the lane's striped background and its
 * opacity. OnDrop passes the lane to the drag-and-drop controller, and OnDropObject is the handler
 * that takes a dragged object.
 */
namespace CyreLor.UI
{
    using CyreLor;
    using TMPro;
    using UnityEngine;

    public class ItemWayMergeGames : UIBase, IUIItem, IDroppableObject
    {
        #region Fields
        [SerializeField] private Transform      unitsRoot;
        [SerializeField] private CanvasGroup    canvasGroup;
        [SerializeField] private Way            way;
        [SerializeField] private GameObject     back;
        private DataSlots                       dataSlots;
        #endregion

        #region Properties
        /// <summary>
        /// The track panel sets this to the unit now running on the lane; null means the lane is
        /// free.
        /// </summary>
        public ItemUnitSpawnMergeGames Unit { get; set; }
        public Transform UnitsRoot => this.unitsRoot;
        public Way Way => this.way;
        public int ID 
        {
            get; set;
        }
        #endregion

        #region Methods
        #region MonoBehaviour
        private void Start() => this.dataSlots = this.GetDatas<DataSlots>(ReferenceType.Slots);
        #endregion
        #region IUIItem
        public UIItemType ItemType => UIItemType.ItemWay;
        public void DestroySelf() => Destroy(this.gameObject);
        public void Initialize(object[] parameters)
        {
            // The background shows only on even indices, so neighbouring lanes alternate.
            this.back.SetActive(parameters.Get<int>(0) % 2 == 0);
            this.canvasGroup.alpha = parameters.Get<bool>(0) ? 1 : 0.5f;
        }
        public void SetActive(bool value)
        {
            // Full opacity when active, half opacity otherwise.
            this.canvasGroup.alpha = value ? 1 : 0.5f;
        }
        public void Move(int index)
        {
           
        }
        #endregion

        #region IDroppableObject

        public void OnDrop() => ExtensionsBase.Instance<IDragAndDropController>(StaticType.DragAndDropController).DropObject(this);
        public void OnDropObject(IDraggableObject draggableObject)
        {
            // Only unit drags are handled, and only while the slots data reports a free way.
            // Anything else is ignored.
            if(draggableObject.Type == DraggableObjectType.Unit)
            {
                if(!this.dataSlots.HasFreeWay) return;
                var itemUnit = (ItemUnitMergeGames)draggableObject;
                itemUnit.PutIntoWay();
            }
        }
        #endregion
        #endregion
    }
}
