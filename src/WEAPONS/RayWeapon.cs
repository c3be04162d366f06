/*
 * On Perform, casts one ray up to Scope range from the current fire point toward the camera's aim
 * point, offset by the time-based dispersion. A hit raises a Hit event, and if the colliders
 * container exists, the hit is passed to the entry registered for that collider.
 */
using UnityEngine;

namespace CyreLor.WEAPONS
{
    /// <summary> Логика оружия, стреляющего лучом </summary>
    public class RayWeapon : WeaponLogic
    {
        public override void Perform()
        {
            base.Perform();

            Debug.LogFormat(Point, "Use Ray weapon! {0}", Point.name);

            RaycastHit hit;

            Vector3 target = StaticType.MainCamera.
                Instance<IMainCamera>().PointFromCamera;

            Ray ray = new Ray(Point.position, (target - Point.position));
            // useTime still holds the previous shot's time here, because the timer action runs
            // after Perform, so spread is larger when shots follow each other closely.
            ray.direction += Dispersion;

            if (Physics.Raycast(ray, out hit, settings[SettingName.Scope].current, mask))
            {
                Event(Message.Hit, this.hit, hit.collider.sharedMaterial, hit.point, hit.normal);

                if (!StaticType.CollidersContainer.Exists())
                {
                    Debug.LogErrorFormat(Point, "Please, put 'CollidersContainer' to SystemInstantiator! {0}", Point.name);
                    return;
                }

                var c = StaticType.CollidersContainer.Instance<ICollidersContainer>().GetCollider(hit.collider);

                if (c != null)
                {
                    c.Process(PerformerId, hit.collider, settings, hit.point, Team);
                }
            }
        }
    }
}
