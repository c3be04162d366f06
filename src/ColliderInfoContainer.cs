/*
 * Lookup table from Unity colliders to their ColliderInfo, filled by Register and emptied by
 * UnRegister.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class ColliderInfoContainer : StaticBehaviour, IColliderInfoContainer
    {
        Dictionary<Collider, ColliderInfo> dictionary = new Dictionary<Collider, ColliderInfo>();
        public override StaticType StaticType => CyreLor.StaticType.CollidersContainer;

        public void Register(ColliderInfo info)
        {
            // Keyed by info.Collider, so a second info for the same collider replaces the first.
            dictionary[info.Collider] = info;
        }

        public void UnRegister(ColliderInfo info)
        {
            dictionary.Remove(info.Collider);
        }

        public ColliderInfo GetInfo(Collider collider)
        {
            ColliderInfo info = null;
            // Colliders never registered, or already unregistered, yield null.
            dictionary.TryGetValue(collider, out info);

            return info;
        }
    }
}
