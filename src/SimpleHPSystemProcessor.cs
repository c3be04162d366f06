/*
 * Rolls damage and scales it by the struck collider like the local processor, but passes the
 * result to the hit-point system's Damage method instead of changing hit points here.
 */
using UnityEngine;

namespace CyreLor
{
    public class SimpleHPSystemProcessor : HPSystemProcessor
    {
        public override void Process(int performerId, Collider collider, Settings parameters, int team)
        {
            // There is no destroyed, team or hit-point check and no cap here, so any such rule has
            // to come from hpSystem.Damage.
            base.Process(performerId, collider, parameters, team);


            float damage = (int)parameters[SettingName.Damage].RandomValue();

            ColliderDependence dependence = null;

            var col = collider;

            ColliderType coliderType = ColliderType.None;

            if(col!=null)
            {
                if(col.GetType()==typeof(SphereCollider))
                {
                    coliderType = ColliderType.Head;
                }
                else
                {
                    coliderType = ColliderType.Body;
                }

                if (hpSystem.Dependencies.TryGetValue(col, out dependence))
                {
                    damage *= dependence.GetMultiplier(col);
                }
            }
            else
            {
                Debug.LogErrorFormat(hpSystem,"{0} collider is null!",hpSystem.name);
            }


            hpSystem.Damage(performerId, (int)coliderType, damage);
        }
    }
}
