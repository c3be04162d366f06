/*
 * A skin grid cell for a crowd unit, showing its icon, a check mark when used, and lock overlays
 * when not yet available to Payer. Initialize stores the unit, joins the given ToggleGroup, and
 * subscribes UpdateData to change events of the unit and its DataPurchase. OnDestroy removes those
 * subscriptions. Clicking, or calling Select, sends ItemClick with the unit to the UI subscribers.
 */
using CyreLor.CROWD;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemSkin : UIBase, IUIItem
    {
        [SerializeField]
        private Image skinIcon;

        [SerializeField]
        private RectTransform lockedBG;

        [SerializeField]
        private RectTransform shoreImagePlacer;

        [SerializeField]
        private RectTransform usedSkinCheckIcon;

        [SerializeField]
        private Toggle skinToggle;

        private DataUnitCrowd dataUnit;

        public int ID
        {
            get { return gameObject.GetInstanceID(); }
            set { }
        }

        public void OnItemClick()
        {
            if (this.dataUnit != default)
                ExtensionsBase.Reaction(StaticType.UI, Message.ItemClick, dataUnit);
        }

        void OnDestroy()
        {
            // Unsubscribing here stops the unit's data from calling back into a destroyed cell.
            if (dataUnit != default)
            {
                dataUnit.OnChangedItem -= UpdateData;
                if (dataUnit.DataPurchase != default)
                    dataUnit.DataPurchase.OnChangedItem -= UpdateData;
            }
        }

        private void UpdateData()
        {
            if (dataUnit == default) return;
            // The check mark shows when the skin is in use, and both lock overlays show when
            // Available returns false for Payer.
            usedSkinCheckIcon.gameObject.SetActive(dataUnit.Used);
            if (shoreImagePlacer != default)
                shoreImagePlacer.gameObject.SetActive(!dataUnit.Available(Payer));
            if (lockedBG != default)
                lockedBG.gameObject.SetActive(!dataUnit.Available(Payer));

            // The icon is reloaded on every change event.
            skinIcon.sprite = ResourcesLoader.Load<Sprite>(dataUnit.Reference.Icon);
        }
        
        internal void Select()
        {
            // Turning this toggle on inside its ToggleGroup turns off the other toggles of that
            // group before the click is sent.
            skinToggle.isOn = true;
            OnItemClick();
        }

        #region IUIItem

        public UIItemType ItemType { get { return UIItemType.ItemSkin; } }

        public void Initialize(params object[] parameters)
        {
            dataUnit = parameters.Get<DataUnitCrowd>(0);
            // The sprite is assigned only when the icon loads, so a failed load keeps the prefab's
            // sprite.
            if (dataUnit != default && skinIcon)
            {
                var icon = ResourcesLoader.Load<Sprite>(dataUnit.Reference.Icon);
                if (icon)
                    skinIcon.sprite = icon;
            }

            skinToggle.group = parameters.Get<ToggleGroup>(0);
            // These two subscriptions are matched by the two removals in OnDestroy.
            dataUnit.OnChangedItem += UpdateData;
            if (dataUnit.DataPurchase != default)
                dataUnit.DataPurchase.OnChangedItem += UpdateData;

            UpdateData();
        }

        public void Move(int index) { }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        #endregion

    }
}
