/*
 * Base for the strategies that apply hits to a HitPointsSystem. Init must run first, because it
 * supplies the system and the hit-point clamper that the other methods use.
 */
using UnityEngine;

namespace CyreLor
{
    public class HPSystemProcessor : IHPSystemProcessor
    {
        protected HitPointsSystem hpSystem;

        protected bool isDestroyed;

        protected Clamper hitPoints;

        /// <summary>
        /// Marks the target destroyed, which makes the guarded subclasses ignore later hits, and
        /// reports the death with the collider type cast to an int.
        /// </summary>
        public virtual void Die(int performerId, INetPlayer performer, ColliderType colliderType)
        {
            isDestroyed = true;

            hpSystem.Die(performerId, (int)colliderType);
        }

        public virtual void Init(HitPointsSystem hpSystem)
        {
            this.hpSystem = hpSystem;

            hitPoints = hpSystem.HitPoints;
        }

        public virtual void Process(int performerId, Collider collider, Settings parameters, int team)
        {
            Debug.LogError("Process!");
        }


        /// <summary>
        /// Clears the destroyed flag and refreshes hit points before telling the system that the
        /// respawn is complete.
        /// </summary>
        public virtual void Respawn()
        {
            isDestroyed = false;

            hitPoints.Refresh();


            hpSystem.RespawnComplete();
        }
    }
}
