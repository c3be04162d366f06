/*
 * Maps five reference types of this mode to serialized reference assets and leaves every other
 * type to the base container.
 */
using UnityEngine;

namespace CyreLor
{
    public class ReferencesContainerCrowd :ReferencesContainerBase
    {
        [SerializeField]
        private ReferenceUnitsCrowd units;
        [SerializeField]
        private ReferenceRanks ranks;
        [SerializeField]
        private ReferenceQuests quests;
        [SerializeField]
        private ReferenceRewardsPlace rewards;
        [SerializeField]
        private ReferenceActionsADS advertisements;

        /// <summary>
        /// The as cast returns null when T does not match the asset stored for that type.
        /// </summary>
        public override T GetRefs<T>(ReferenceType type)
        {
            switch (type)
            {
                case ReferenceType.Units:
                    return units as T;
                case ReferenceType.Ranks:
                    return ranks as T;
                case ReferenceType.Quests:
                    return quests as T;
                case ReferenceType.Rewards:
                    return rewards as T;
                case ReferenceType.Actions:
                    return advertisements as T;
                default:
                    return base.GetRefs<T>(type);
            }
        }
    }
}
