/*
 * Reference container that serves the card list and the card-slot list for their reference types
 * and passes every other type to the base container.
 */
using UnityEngine;

namespace CyreLor
{
    public class ReferencesContainerCards : ReferencesContainerBase
    {
        [SerializeField] private ReferenceCards cards = null;
        [SerializeField] private ReferenceCardsSlots slots = null;

        public override T GetRefs<T>(ReferenceType type)
        {
            switch (type)
            {
                case ReferenceType.Cards:
                    // The as cast yields null when T does not match the list's type.
                    return this.cards as T;
                case ReferenceType.CardSlots:
                    return this.slots as T;
            }
            return base.GetRefs<T>(type);
        }
    }
}
