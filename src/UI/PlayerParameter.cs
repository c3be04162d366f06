/*
 * Displays one player setting, chosen in the inspector, as current and max text plus a fill bar,
 * updated by ParameterChanged messages that name the same setting. For the Cage setting, the key
 * label shows the translated title of the selected weapon instead. That label is set for the
 * primary slot on ToBattle and for the used slot on WeaponUsed.
 */
using CyreLor.UI;

using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class PlayerParameter : UIBase, ISubscriber
    {
        [SerializeField]
        SettingName setting;

        [SerializeField]
        Text key;
        [SerializeField]
        Text valueCurrent;
        [SerializeField]
        Text valueMax;
        [SerializeField]
        Image filler;

        public string Description
        { 
            get { return this.name; } 
            set { this.name = value; }
        }

        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.ParameterChanged:
                    {
                        if (parameters.Get<SettingName>(0) == this.setting)
                        {
                            // Both values are floored before they are displayed and used for the
                            // fill. A current of 47.8 with a max of 100 shows 47 and fills 0.47.
                            float current = Mathf.Floor(parameters.Get<float>(0));
                            float max = Mathf.Floor(parameters.Get<float>(1));
                            if (valueCurrent != null)
                            {
                                valueCurrent.text = current.ToString() + setting.Suffix();
                            }
                            if (valueMax != null)
                            {
                                valueMax.text = max.ToString();
                            }

                            if (filler != null)
                            {
                                filler.fillAmount = current / max;
                            }
                        }
                    }
                    break;

                case Message.ToBattle:
                    {
                        if (this.setting == SettingName.Cage)
                            SetWeaponNames(WeaponSlot.Primary);
                    }
                    break;

                case Message.WeaponUsed:
                    //// reaction weapon equipped for actual slots
                    if (this.setting == SettingName.Cage)
                        SetWeaponNames(parameters.Get<WeaponSlot>(0));
                    break;

                default:
                    break;
            }
        }

        private void SetWeaponNames(WeaponSlot slot)
        {
            // Any slot other than Primary maps to the secondary shop type.
            var weaponSlot = ExtensionsBase.Instance<IEntitiesContainer>(StaticType.Entities).GetSelectedWeapon(slot == WeaponSlot.Primary ? ItemShopType.ItemPrimary : ItemShopType.ItemSecondary);

            if (weaponSlot != null)
                key.text = weaponSlot.Title.Translate();
            else
            {
                // With no weapon selected in the slot, the label shows fixed text that is not
                // translated.
                key.text = "Weapon";
            }
        }

        #region BaseInterface

        #endregion

        #region UnityEvents

        private void Start()
        {
            // Updates arrive only between Start and OnDestroy.
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

        #endregion
    }
}
