/*
 * An in-battle weapon panel filled from an IWeaponBehaviour with its icon, translated name, and
 * the current Cage and Ammunition values from the weapon's settings. Each UI element is optional
 * and skipped when unassigned, and positioning does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemWeaponBattle : UIBase, IUIItem
    {
        [SerializeField] private Image icon;
        [SerializeField] private Text title;
        [SerializeField] private Text cage;
        [SerializeField] private Text ammunition;

        #region IUIItem
        public int ID { get; set; }

        public UIItemType ItemType
        {
            get => UIItemType.ItemWeaponBattle;
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(params object[] parameters)
        {
            IWeaponBehaviour wb = parameters.Get<IWeaponBehaviour>(0);
            if (icon != null)
            {
                icon.sprite = wb.WeaponData.IconSprite;
            }
            if (title != null)
            {
                title.text = wb.WeaponData.Name.Translate();
            }
            if (cage != null)
            {
                // Only the current figure of each setting is shown, as plain text.
                cage.text = wb.SettingsContainer.GetSettings()[SettingName.Cage].current.ToString();
            }
            if (ammunition != null)
            {
                ammunition.text = wb.SettingsContainer.GetSettings()[SettingName.Ammunition].current.ToString();
            }
        }

        public void Move(int index)
        {
        }
        #endregion

    }
}
