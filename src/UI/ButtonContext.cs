/*
 * UI item button tied to one weapon slot. Initialize reads its target, icon, shop item type and
 * slot from the parameters, and asks the profile which weapon id sits in that slot. Click asks the
 * UI service to select that item, and hovering in and out asks it to highlight or unhighlight the
 * slot. Initialize has to run before the other actions.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ButtonContext : ItemContext, IUIItem
    {
        [SerializeField] private Image image;
        private ItemShopType itemType;
        private WeaponSlot slot;

        /// <summary>
        /// Always reports 0, and assignments are discarded.
        /// </summary>
        public int ID
        {
            get
            {
                return 0;
            }
            set
            { }
        }
        public UIItemType ItemType
        {
            get
            {
                return UIItemType.ItemLoginContext;
            }
        }

        /// <summary>
        /// Stays -1 until Initialize reads the slot's weapon id.
        /// </summary>
        private int itemId = -1;

        public void Move(int index) {}

        public void Initialize(object[] parameters)
        {
            SetTarget(parameters.Get<Transform>(0));
            image.sprite = parameters.Get<Sprite>(0);
            itemType = parameters.Get<ItemShopType>(0);
            slot = parameters.Get<WeaponSlot>(0);
            // Read only once here, so Click does not see a later change of the weapon in that
            // slot.
            itemId = ExtensionsBase.Instance<IProfile>(StaticType.Profile).GetWeaponIdInSlot(slot);
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Click()
        {
            // The shop entity found for itemId is sent with the item type as a SelectItem request.
            var item = ExtensionsBase.Instance<IEntitiesContainer>(StaticType.Entities).GetShopEntityByID(itemId);
            ((ISubscriber)ExtensionsBase.Instance(StaticType.UI)).Reaction(Message.SelectItem, MessageType.Request, itemType, 0, true, item);
        }

        public void OnHover()
        {
            ((ISubscriber)ExtensionsBase.Instance(StaticType.UI)).Reaction(Message.HighlightItem, slot, true);
        }

        public void OffHover()
        {
            ((ISubscriber)ExtensionsBase.Instance(StaticType.UI)).Reaction(Message.HighlightItem, slot, false);
        }
    }
}
