/*
 * Shows one weapon as a toggle row with its translated name and icon; turning the toggle on or off
 * writes through to the weapon data via SetUse.
 */
using CyreLor.UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CyreLor.SNIPERDUEL
{

    public class ItemWeaponSniperDuel : UIBase, IUIItem
    {
        #region Inspector

        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private Image icon;
        [SerializeField] private Toggle toggle;

        #endregion
        
        #region Private fields

        private DataWeapon dataWeapon;

        #endregion

        #region IUIItem

        public int ID { get; set; }
        /// <summary>
        /// Matches the item type that WindowWeaponsSniperDuel creates, which passes the weapon data
        /// followed by the toggle group.
        /// </summary>
        public UIItemType ItemType { get { return UIItemType.ItemWeaponShop; } }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }
    
        public void Initialize(params object[] parameters)
        {
            dataWeapon = parameters.Get<DataWeapon>(0);
            // Without a DataWeapon the row keeps its prefab text and icon, and no toggle listener
            // is added.
            if (dataWeapon != null)
            {
                if (toggle != null)
                {
                    // The initial state is set before the listener is attached, so showing the row
                    // does not call SetUse.
                    toggle.isOn = dataWeapon.Used;
                    toggle.onValueChanged.AddListener(OnToogle);
                    // Index 0 counts only ToggleGroup arguments: the group passed in after the data.
                    toggle.group = parameters.Get<ToggleGroup>(0);
                }
                UpdateInfo();
            }
        }

        public void Move(int index)
        {
        }

        #endregion
    
        #region Private methods

        private void UpdateInfo()
        {
            title.text = dataWeapon.Reference.Name.Translate();
            // If the icon cannot be loaded, the sprite already on the Image is kept.
            icon.sprite = ResourcesLoader.Load<Sprite>(dataWeapon.Reference.Icon) ?? icon.sprite;
        }

        private void OnToogle(bool value)
        {
            dataWeapon.SetUse(value);
        }

        #endregion

        #region Unity callbacks
    
        private void OnDestroy()
        {
            if (dataWeapon != null)
            {
                dataWeapon.OnChangedItem -= UpdateInfo;
            }
        }
        #endregion

    }

}
