/*
 * Carries one explosion hit as data: its source, its damage and the kind of collider struck.
 */
using UnityEngine;

namespace CyreLor
{
    public class ExplosionDamageInfo : IDamageInfo
    {
        public ExplosionDamageInfo(int sourceId, float damage, ColliderType colliderType)
        {
            SourceId = sourceId;
            Damage = damage;
            ColliderType = colliderType;
        }


        public ColliderType ColliderType { get; set; }

        public float Damage { get; set; }

        public int SourceId { get; set; }

        /// <summary>
        /// Always reports team damage and ignores any assignment, so the flag cannot be switched
        /// off for an explosion.
        /// </summary>
        public bool TeamDamage
        {
            get
            {
                return true;
            }
            set
            {

            }
        }


        public override string ToString()
        {
            string str = "BulletDamageInfo(" + SourceId + ", " + Damage + ", " + ColliderType + ")";

            return str;
        }
    }
}
