/*
 * Holds the game's reference collections, which are assigned as serialized fields in the Unity
 * inspector. GetRefs returns the one matching a ReferenceType, and any type not listed goes to the
 * base container. Code such as the level-settings helper, the unit references and the case
 * generator reads its units and level settings through this mapping.
 */
using UnityEngine;

namespace CyreLor
{
    public class ReferencesContainerMergeGames : ReferencesContainerBase
    {
        [SerializeField]
        private ReferenceUnits units;

        [SerializeField]
        private ReferenceSlots slots;

        [SerializeField]
        private ReferenceRanks ranks;

        /// <summary>
        /// Returned for ReferenceType.LevelSettings, which the level-settings helper uses to find
        /// the current level's settings.
        /// </summary>
        [SerializeField]
        private ReferenceSettingsUnitLevels settingsUnitLevels;

        [SerializeField]
        private ReferencePermanentBonuses permanentBonuses;

        [SerializeField]
        private ReferenceTimeBonuses timeBonuses;

        [SerializeField]
        private ReferenceRandomBonuses randomBonuses;

        [SerializeField]
        private ReferenceActions actions;

        [SerializeField]
        private ReferenceTimeWarps timeWarps;

        [SerializeField]
        private ReferenceRoulettes roulettes;

        [SerializeField]
        private ReferenceQuests quests;

        [SerializeField]
        private ReferenceTops tops;

        [SerializeField]
        private ReferenceMembers members;

        [SerializeField]
        private ReferenceTutorials tutorials;

        [SerializeField]
        private ReferenceFeatures features;

        /// <summary>
        /// The as cast returns null when T does not match the collection stored for that type, so
        /// callers must ask with the matching collection class.
        /// </summary>
        public override T GetRefs<T>(ReferenceType type)
        {
            switch (type)
            {
                case ReferenceType.Units:
                    return units as T;
                case ReferenceType.Slots:
                    return slots as T;
                case ReferenceType.Ranks:
                    return ranks as T;
                case ReferenceType.LevelSettings:
                    return settingsUnitLevels as T;
                case ReferenceType.PermatentBonuses:
                    return permanentBonuses as T;
                case ReferenceType.TimeBonuses:
                    return timeBonuses as T;
                case ReferenceType.RandomBonuses:
                    return randomBonuses as T;
                case ReferenceType.Actions:
                    return actions as T;
                case ReferenceType.TimeWarps:
                    return timeWarps as T;
                case ReferenceType.Roulettes:
                    return roulettes as T;
                case ReferenceType.Quests:
                    return quests as T;
                case ReferenceType.Tops:
                    return tops as T;
                case ReferenceType.Members:
                    return members as T;
                case ReferenceType.Tutorials:
                    return tutorials as T;
                case ReferenceType.Features:
                    return features as T;
                default:
                    return base.GetRefs<T>(type);
            }
        }
    }
}
