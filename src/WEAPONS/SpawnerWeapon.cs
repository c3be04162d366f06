/*
 * Places a turret in two steps. Prepare starts a per-frame coroutine that raycasts straight ahead
 * from the fire point and keeps a hologram at the hit point, facing the fire point's heading.
 * Perform stops that coroutine and hides the hologram; if a hologram was ever created, it spawns a
 * turret at the hologram's pose and initialises it. The hologram keeps its last pose and is reused
 * by later Prepare calls, so a Perform after the ray stops hitting still spawns at the last hit
 * point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.WEAPONS
{
    public class SpawnerWeapon : WeaponLogic
    {
        // Turret
        private Transform turretHologram;
        /// <summary>
        /// Last turret spawned; it is replaced on each Perform that finds a hologram.
        /// </summary>
        private Transform turretWeapon;

        public override void Prepare()
        {
            ColoredDebug.Log("[Prepare SpawnerWeapon!]", null, RichColor.Orange);
            StaticType.Coroutines.Instance<ICoroutines>().StartStaticCoroutine(this, TargettingCoroutine());
            if (turretHologram != null) turretHologram.gameObject.SetActive(true);

            base.Prepare();
        }

        public override void Perform()
        {
            ColoredDebug.Log("[Perform SpawnerWeapon!]", null, RichColor.Orange);
            StaticType.Coroutines.Instance<ICoroutines>().StopStaticCoroutine(this);
            if (turretHologram != null) turretHologram.gameObject.SetActive(false);

            // A hologram exists only if the aim ray has hit something; until then
            // no turret is spawned.
            if (turretHologram != null)
            {
                turretWeapon = Object.Instantiate(Resources.Load<Transform>("Units/TurretWeapon")).
                    GetComponent<Transform>();
                turretWeapon.position = turretHologram.position;
                turretWeapon.rotation = turretHologram.rotation;
                // Init runs after position and rotation are set, so initialisation sees the final
                // placement.
                turretWeapon.GetComponent<UnitInitializer>().Init();
            }

            base.Perform();
        }

        /// <summary>
        /// Корутина прицеливания 
        /// </summary>
        private IEnumerator TargettingCoroutine()
        {
            // The ray is taken every frame, so the hologram follows the current aim.
            while (true)
            {
                Ray ray = new Ray(Point.position, Point.forward);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit, settings[SettingName.Scope].current, mask))
                {
                    if (turretHologram == null)
                    {
                        turretHologram = Object.Instantiate(Resources.Load<Transform>("Units/TurretHologram")).GetComponent<Transform>();
                    }

                    turretHologram.position = hit.point;
                    turretHologram.rotation = Point.rotation;

                    // Keeps only yaw, so the hologram stands upright even when the fire point is
                    // tilted.
                    turretHologram.eulerAngles = new Vector3(0f, turretHologram.eulerAngles.y, 0.0f);
                }

                yield return new WaitForEndOfFrame();
            }
        }
    }
}
