using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Takes a picked-up weapon into the unit's hands: the weapon goes into the inventory, stops
    /// being a pick-up and is mounted on the weapon point.
    /// </summary>
    public class WeaponSwitcher : MonoBehaviour, IWeaponSwitcher
    {
        [SerializeField] private Transform weaponPoint;

        /// <summary>
        /// Falls back to the first WeaponPoint in the children, then to this object.
        /// </summary>
        public Transform WeaponPoint
        {
            get
            {
                if (weaponPoint == null)
                {
                    var point = GetComponentInChildren<WeaponPoint>();
                    weaponPoint = point != null ? point.transform : transform;
                }

                return weaponPoint;
            }
        }

        public IWeaponBehaviour CurrentWeapon { get; private set; }

        /// <summary>
        /// Refused when the inventory does not take the item; force lets a full slot drop its
        /// current item first.
        /// </summary>
        public bool GetWeapon(GameObject weapon, bool force)
        {
            var item = weapon.GetComponent<IInventoryItem>();
            var inventory = GetComponent<IInventory>();
            if (item != null && inventory != null && !inventory.TrySetItem(item, force))
            {
                return false;
            }

            var pickUp = weapon.GetComponent<PickUpBase>();
            if (pickUp != null)
            {
                pickUp.PickUp();
            }

            weapon.transform.SetParent(WeaponPoint, false);
            weapon.transform.localPosition = Vector3.zero;
            weapon.transform.localRotation = Quaternion.identity;

            // The weapon in the hands takes the buttons that reach the unit's controller, in place of
            // the one taken before; in the player's own unit it also hears the UI (the zoom), as a
            // controlled unit's weapons do.
            var controller = GetComponent<IUnitController>();
            controller?.RemoveSubscriber(CurrentWeapon);
            StaticType.UI.RemoveSubscriber(CurrentWeapon);
            CurrentWeapon = weapon.GetComponentInChildren<IWeaponBehaviour>(true);
            controller?.AddSubscriber(CurrentWeapon);
            if (controller != null && controller.IsMine)
            {
                StaticType.UI.AddSubscriber(CurrentWeapon);
            }
            return true;
        }
    }
}
