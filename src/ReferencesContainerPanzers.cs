/*
 * Adds scene and rank references, assigned in the Inspector, to the base reference container, and
 * hands every other type to the base class.
 */
using UnityEngine;

namespace CyreLor
{
    public class ReferencesContainerPanzers : ReferencesContainerBase
    {
        [SerializeField
            ] ReferenceScenes scenes;
        [SerializeField] ReferenceRanks ranks;


        public override T GetRefs<T>(ReferenceType type)
        {
            switch (type)
            {
                case ReferenceType.Scenes:
                    // The as cast gives null when T does not match the field's type, rather than
                    // throwing.
                    return scenes as T;
                case ReferenceType.Ranks:
                    return ranks as T;
                    
                default:
                    return base.GetRefs<T>(type);
            }
               
        }
    }
}
