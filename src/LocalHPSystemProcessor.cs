/*
 * Applies a hit on this client. It skips destroyed targets and hits from the same team, scales a
 * random damage roll by the struck collider and caps it at the remaining hit points. It then
 * notifies listeners and the UI, subtracts the damage and calls Die at zero or below.
 */
using UnityEngine;

namespace CyreLor
{
    public class LocalHPSystemProcessor : HPSystemProcessor
    {
        public override void Process(int performerId, Collider collider, Settings parameters, int team)
        {
            base.Process(performerId, collider, parameters, team);

            if (hitPoints==null)
            {
                return;
            }


            if (isDestroyed)
            {
                return;
            }
            if (hpSystem.Team==team)
            {
                return;
            }

            // The roll is cut to a whole number before any multiplier, so 25.7 becomes 25.
            float damage = (int)parameters[SettingName.Damage].RandomValue();

            ColliderDependence dependence = null;

            var col = collider;

            ColliderType coliderType = ColliderType.None;

            if (col != null)
            {
                // Only an exact SphereCollider counts as a head hit; every other collider type
                // counts as a body hit.
                if (col.GetType() == typeof(SphereCollider))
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
                Debug.LogErrorFormat(hpSystem, "{0} collider is null!", hpSystem.name);
            }
            

            // The cap keeps the reported damage within what remains. For example, with HP 30, a
            // roll of 25 and a multiplier of 2 give 50, which is capped to 30, so HP reaches 0 and
            // Die runs.
            damage = Mathf.Min(damage, hitPoints.current);

            hpSystem.Event(Message.Hit, new object[] { HitType.None, damage });

            ((ISubscriber)ExtensionsBase.Instance(StaticType.UI)).Reaction(Message.Hit, damage, hpSystem.transform.position, hpSystem.transform, coliderType);

            hitPoints.current -= damage;

            Debug.LogWarningFormat(hpSystem, "{0} process '{1}'! HP: '{2}'", hpSystem.name, damage, hitPoints);

            if (hitPoints.current <= 0f)
            {
                Die(performerId, null, ColliderType.None);
            }
        }

        public override void Die(int performerId, INetPlayer performer, ColliderType colliderType)
        {
            base.Die(performerId, performer, colliderType);
        }
    }
}
