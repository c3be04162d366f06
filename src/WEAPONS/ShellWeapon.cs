/*
 * Advances to the next fire point, then asks subscribers to spawn the configured shell from that
 * point's position and rotation.
 */
using UnityEngine;

namespace CyreLor.WEAPONS
{
    /// <summary> Логика оружия, стреляющего снарядом </summary>
    public class ShellWeapon : WeaponLogic
    {
        public override void Perform()
        {
            base.Perform();

            Event(Message.ShellRequest, shellId, PerformerId, Point.position,
                Point.rotation, target, AimingPoint, settings, Team);
        }
    }
}
