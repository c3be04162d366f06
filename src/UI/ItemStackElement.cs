/*
 * A toggle entry for one weapon in a stack list. Initialize stores the weapon, loads its icon from
 * Textures/ShopItems, unchecks the toggle, and sets the number label and charge fill from the
 * first string and float arguments. ID reads the stored weapon, so it needs Initialize to have
 * run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemStackElement : UIBase, IItemStackElement, IUIItem
    {
        [SerializeField] private Toggle toggle;
        [SerializeField] private Image icon;
        [SerializeField] private Text itemNumberTitle;
        [SerializeField] private Image itemСharge;

        IWeaponEntity weapon;

        #region IUIItem
        public UIItemType ItemType => UIItemType.ItemStackElement;

        public int ID { get => weapon.ID; set { } }

        public void On(bool value)
        {
            toggle.isOn = value;
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(params object[] parameters)
        {
            weapon = parameters.Get<IWeaponEntity>(0);
            icon.sprite = ResourcesLoader.Load<Sprite>($"Textures/ShopItems/{weapon.Icon}");
            toggle.isOn = false;
            itemNumberTitle.text = parameters.Get<string>(0);
            itemСharge.fillAmount = parameters.Get<float>(0);
        }

        public void Move(int index)
        {
            
        }
        #endregion
    }
}
