/*
 * Resolves reference lookups for ranks, scenes and weapons to inspector-assigned assets and defers
 * every other type to the base container.
 */
using CyreLor;
using UnityEngine;

namespace CyreLor
{
    public class ReferencesContainerSniperDuel : ReferencesContainerBase
    {
        #region Inspector
        
        [SerializeField] private ReferenceRanks ranks;
        [SerializeField] private ReferenceScenes scenes;
        [SerializeField] private ReferenceWeapons weapons;
        
        #endregion
        
        #region ReferencesContainerBase overrides
        
        public override T GetRefs<T>(ReferenceType type)
        {
            switch (type)
            {
                // These are 'as' casts: a mismatched T yields null instead of throwing.
                case ReferenceType.Ranks:
                    return ranks as T;
                case ReferenceType.Scenes:
                    return scenes as T;
                case ReferenceType.Weapons:
                    return weapons as T;
            }
            
            // Any type not matched above, including unknown ones, is handled by the base.
            return base.GetRefs<T>(type);
        }
        
        #endregion
    }

}
