/*
 * Shows one battle weapon item under root for each distinct weapon object reported by WeaponChase
 * messages from the UI sender. Start subscribes and immediately adds the current weapon of the
 * game manager's current entity. A repeated report of the same weapon object is ignored.
 */
using System.Collections.Generic;

using UnityEngine;

namespace CyreLor
{
    public class PanelWeapons : MonoBehaviour, ISubscriber
    {
        [SerializeField]
        RectTransform root;

        /// <summary>
        /// The Weapons property creates this list lazily. WeaponChase reads it through that
        /// property first, so the direct field access after the check is never null.
        /// </summary>
        List<IWeaponBehaviour> weapons;

        private List<IWeaponBehaviour> Weapons
        {
            get { return weapons ?? (weapons = new List<IWeaponBehaviour>()); }
        }

        public string Description
        {
            get { return "[PanelWeapons] " + name; }
            set { this.name = value; }
        }

        #region Events

        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.WeaponChase:
                    {
                        WeaponChase(parameters.Get<IWeaponBehaviour>(0));
                    }
                    break;

                default:
                    break;
            }
        }

        #endregion

        #region BaseInterface

        private void WeaponChase(IWeaponBehaviour weaponBehaviour)
        {
            if (Weapons.Contains(weaponBehaviour))
                return;

            this.weapons.Add(weaponBehaviour);
            // The weapon is recorded before its item is created, so a later WeaponChase for the
            // same weapon adds no second item.
            UIItemType.ItemWeaponBattle.Create(this.root, weaponBehaviour);
        }

        private void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.UI, this);

            WeaponChase(ExtensionsBase.Instance<IGameManager>(StaticType.GameManager).Current.WeaponSwitcher.CurrentWeapon);
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

        #endregion

        #region UnityEvents

        #endregion
    }
}
