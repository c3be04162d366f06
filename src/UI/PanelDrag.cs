/*
 * Shows an icon that follows the mouse while something is being dragged. Start subscribes to the
 * UI message hub and OnDestroy leaves it. A DragEvent message carries the dragged object, or null
 * when the drag ends. Update moves the icon every frame while the drag flag is set.
 */
namespace CyreLor.UI
{
    using CyreLor;
    using CyreLor.ATTRIBUTES;
    using UnityEngine;
    using UnityEngine.UI;

    public class PanelDrag : UIBase, ISubscriber
    {
        #region Fields

        [SerializeField] private RectTransform rect;
        [SerializeField] private Image      icon;
        [SerializeField] private bool       drag;
        #endregion

        #region ISubscriber

        /// <summary>
        /// The getter adds the class name in front of the object name. The setter renames the game
        /// object.
        /// </summary>
        public virtual string Description
        {
            get
            {
                return $"[{nameof(PanelDrag)}] {this.name}";
            }
            set
            {
                this.name = value;
            }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.DragEvent:
                    this.OnDragEvent(parameters.Get<IDraggableObject>(0));
                    break;
            }
        }

        #endregion
        #region Methods

        #region MonoBehaviour

        private void Start()              => ExtensionsBase.AddSubscriber(StaticType.UI, this);
        private void OnDestroy()          => ExtensionsBase.RemoveSubscriber(StaticType.UI, this);

        #endregion

        private void OnDragEvent(IDraggableObject draggableObject)
        {
            if (draggableObject != null)
            {
               // Moving the panel to last sibling draws the icon above the other UI.
               this.rectTransform.SetAsLastSibling();
               // If loading the object's icon gives null, the previous sprite is kept.
               this.icon.sprite = this.ResourcesLoader.Load<Sprite>(draggableObject.Icon) ??  this.icon.sprite;
            }
            // The drag flag and the icon's visibility both follow whether a dragged object was
            // passed.
            this.drag = draggableObject == null ? false : true;
            this.icon.gameObject.SetActive(this.drag);
        }

        private void Update()
        {
            if(this.drag)
            {
                // The mouse position is converted with ToUI into the icon's anchored position.
                this.rect.anchoredPosition = Input.mousePosition.ToUI();
            }
        }
        #endregion
    }
}
