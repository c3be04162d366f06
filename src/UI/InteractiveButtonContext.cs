/*
 * Button item that follows the current interactive target. In Awake it subscribes to the
 * interactive container service and hides itself. Each SetCurrentInteract message then retargets
 * it to the Transform that was sent. ID is only stored, and Initialize and Move do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class InteractiveButtonContext : ItemContext, ISubscriber, IUIItem
    {
        public string Description
        {
            get
            {
                return "[InteractiveContainer] " + name;
            }
            set
            { name = value; }
        }

        public virtual void Reaction(Message type, params object[] parameters)
        {
            switch (type) 
            {
                case Message.SetCurrentInteract:
                    // This handler only retargets; it does not activate the object.
                    SetTarget(parameters.Get<Transform>(0));
                    break;
            }
        }

        public int ID { get; set; }
        public UIItemType ItemType
        {
            get
            {
                return UIItemType.ItemButtonContext;
            }
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(object[] parameters)
        {}

        public void Move(int index)
        {}

        private void Awake()
        {
            if (Application.isPlaying)
            {
                // Subscribes before hiding, so messages still reach it while it is inactive.
                // Without the service, the object is only hidden.
                if (ExtensionsBase.Exists(StaticType.InteractiveContainer))
                {
                    ExtensionsBase.AddSubscriber(StaticType.InteractiveContainer, this);
                }
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Removes the subscription made in Awake when the service still exists.
        /// </summary>
        protected override void OnDestroy()
        {
            if (ExtensionsBase.Exists(StaticType.InteractiveContainer))
            {
                ExtensionsBase.RemoveSubscriber(StaticType.InteractiveContainer, this);
            }
        }
    }
}
