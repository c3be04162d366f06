/*
 * Applies a hit directly to the stored hit points, with guards for destroyed targets and same-team
 * hits. It notifies listeners before subtracting and calls Die at zero or below.
 */
using UnityEngine;

namespace CyreLor
{
    public class MyHPSystemProcessor : HPSystemProcessor
    {
        public override void Process(int performerId, Collider collider, Settings parameters, int team)
        {
            base.Process(performerId, collider, parameters, team);

            if (hitPoints == null)
            {
                return;
            }


            if (isDestroyed)
            {
                return;
            }
            if (hpSystem.Team == team)
            {
                return;
            }


            Clamper damageClamper = parameters[SettingName.Damage];

            // Damage is the clamper's current value cut to an int, with no random roll, collider
            // multiplier or cap, so hit points can fall below zero. For example, 12.9 deals 12.
            float damage = (int)damageClamper.current;


            hpSystem.Event(Message.Hit, new object[] { HitType.None, damage });

            hitPoints.current -= damage;

            Debug.LogWarningFormat(hpSystem,"{0} process '{1}'! HP: '{2}'", hpSystem.name, damage, hitPoints);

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
