/*
 * Pairs a current page with the page before it, plus an inspector flag that marks the pair as a
 * battle relation. Both pages can be reassigned from code, while the flag is read-only.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class PageRelationship
    {
        [SerializeField]
        private Page currentPage;
        public Page CurrentPage
        {
            get
            {
                return currentPage;
            }
            set
            {
                currentPage = value;
            }
        }

        [SerializeField]
        private Page previousPage;
        public Page PreviousPage
        {
            get
            {
                return previousPage;
            }
            set
            {
                previousPage = value;
            }
        }

        [SerializeField]
        private bool isBattleRelation;
        public bool IsBattleRelation
        {
            get
            {
                return isBattleRelation;
            }
        }
    }
}
