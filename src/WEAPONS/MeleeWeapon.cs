/*
 * On Perform, finds every collider on the weapon's mask within a Scope-radius sphere around the
 * current fire point. It raises a Hit event for each one and calls Process on any entry the
 * colliders container returns for it.
 */
using UnityEngine;

namespace CyreLor.WEAPONS
{
    /// <summary> Логика ближнего оружия </summary>
    public class MeleeWeapon : WeaponLogic
    {
        public override void Perform()
        {
            base.Perform();

            Debug.Log("Use Melee weapon");

            Vector3 point = Point.position;

            Collider[] col = Physics.OverlapSphere(point, settings[SettingName.Scope].current, mask);

            foreach (Collider collider in col)
            {
                Event(Message.Hit, hit, collider.sharedMaterial, point, collider.transform.position - point);

                var c = StaticType.CollidersContainer.Instance<ICollidersContainer>().GetCollider(collider);

                if (c != null)
                {
                    c.Process(0, collider, settings, collider.transform.position, Team);
                }
            }
        }
    }
}
