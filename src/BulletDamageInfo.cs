/*
 * Carries one bullet hit as data: who fired it, how much damage it deals, which kind of collider
 * was struck and whether it may hurt teammates. Every value can be changed after construction.
 */
using UnityEngine;

namespace CyreLor
{
    public class BulletDamageInfo : IDamageInfo
    {
        public BulletDamageInfo(int sourceId, float damage, ColliderType colliderType, bool teamDamage)
        {
            SourceId = sourceId;
            Damage = damage;
            ColliderType = colliderType;
            TeamDamage = teamDamage;
        }


        public ColliderType ColliderType { get; set; }

        public float Damage { get; set; }

        public int SourceId { get; set; }

        public bool TeamDamage { get; set; }

        /// <summary>
        /// The text lists the source, damage and collider type but leaves out TeamDamage.
        /// </summary>
        public override string ToString()
        {
            string str = "BulletDamageInfo(" + SourceId + ", " + Damage + ", " + ColliderType + ")";

            return str;
        }
    }
}
