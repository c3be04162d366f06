/*
 * Project references container that adds department and room collections. It answers those two
 * types itself and passes every other type to the base lookup.
 */
using UnityEngine;

namespace CyreLor {
    public class ReferencesContainer : ReferencesContainerBase {
        [SerializeField]
        private ReferenceDepartments departments;

        [SerializeField]
        private ReferenceRooms rooms;

        public override void Reaction( Message message, object[] parameters ) {
            base.Reaction( message, parameters );
        }

        /// <summary>
        /// A matching case returns at once, even when the cast yields null, without trying the
        /// base.
        /// </summary>
        public override T GetRefs<T>(ReferenceType type) {
            switch (type) {
                case ReferenceType.Department:
                    return departments as T;
                case ReferenceType.Room:
                return rooms as T;
            }
            
            return base.GetRefs<T>(type);
        }
    }
}
