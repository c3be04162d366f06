/*
 * A confirmation dialog for shop item operations. An ItemShopOperation message whose first bool is
 * false stores the entity and the operation, fills both captions and activates the window. Apply
 * or Cancel then sends ItemShopOperation again, led by true and ending in true or false.
 * ItemShopController carries out the operation only when both bools are true.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// The window to apply an item operation.
    /// </summary>
    public class WindowApplyOperation : Window
    {
        #region Editor

        [SerializeField]
        private Text captionTitle;

        [SerializeField]
        private Text captionText;
        #endregion

        #region Components

        /// <summary>
        /// Entity from the last request. Apply and Cancel send it back unchanged.
        /// </summary>
        private IShopEntity entity;

        private ItemOperationType operationType = ItemOperationType.Unlock;
        #endregion

        #region System

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                return "[WindowApplyExit] " + name;
            }
            set
            {
                name = value;
            }
        }
        #endregion

        #region ISubscriber

        /// <summary>
        /// Reaction to specified message
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="parameters">Parameters.</param>
        public override void Reaction(Message type, object[] parameters)
        {
            base.Reaction(type, parameters);
            switch (type)
            {
                case Message.ItemShopOperation:
                    {
                        // Messages this window sends itself start with true and are skipped here,
                        // so only new requests open the dialog.
                        if(!parameters.Get<bool>(0))
                        {
                            captionTitle.text = parameters.Get<string>(0);
                            captionText.text = parameters.Get<string>(1);
                            operationType = parameters.Get<ItemOperationType>(0);
                            entity = parameters.Get<IShopEntity>(0);
                            Debug.Log("[WindowApplyOperation] new request come to " + entity.Name + " with operation " + operationType.ToString());
                            // Activation goes through SetActive rather than Show, so onScreen, the
                            // open and close events and the sounds are left as they were.
                            gameObject.SetActive(true);
                        }
                        break;
                    }

                case Message.ItemShopOperationAply:
                    {
                        // The trailing true confirms the operation. The leading true marks the
                        // message as a decision rather than a new request.
                        Event(Message.ItemShopOperation, true, entity, operationType, true);
                        gameObject.SetActive(false);
                        break;
                    }

                case Message.ItemShopOperationCancel:
                    {
                        // The trailing false declines the operation, so ItemShopController takes
                        // no action.
                        Event(Message.ItemShopOperation, true, entity, operationType, false);
                        gameObject.SetActive(false);
                        break;
                    }
            }
        }

        protected override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// Show or hide window.
        /// </summary>
        /// <param name="show">If set to <c>true</c> show.</param>
        /// <param name="parameters">Parameters.</param>
        public override void Show(bool show, object[] parameters)
        {
            base.Show(show, parameters);
            // Moving the window to the last sibling draws it above the other UI under the same
            // parent.
            transform.SetAsLastSibling();
        }
        #endregion
    }
}
