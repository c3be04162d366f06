/*
 * Aims along a ballistic arc. Prepare samples 12 points from the current fire point to the aiming
 * point, passing angle limits of 70° and −20°, and publishes them as WeaponPrepared. Perform sends
 * the same points with its shell request.
 */
using CyreLor.WEAPONS;
using UnityEngine;

namespace CyreLor.WEAPONS
{
    /// <summary> Логика подствольного гранатомёта </summary>
    public class GrenadeLauncher : WeaponLogic
    {
        private Vector3[] trajectory = new Vector3[12];

        public override void Prepare()
        {
            base.Prepare();

            trajectory = BallisticAiming.GetBallisticTarget(Point.position, Point.forward, Point.position, 
                AimingPoint, Vector3.Distance(Point.position, AimingPoint), 70f * Mathf.Deg2Rad, -20f * Mathf.Deg2Rad, 12, trajectory);

            Event(Message.WeaponPrepared, trajectory);
        }

        public override void Perform()
        {
            base.Perform();

            Debug.Log("Perform Grenade Launcher");

            Event(Message.ShellRequest, shellId, PerformerId, Point.position,
                Point.rotation, target, AimingPoint, settings, Team, trajectory);
        }
    }
}
