/*
 * Adds the cube references set in the inspector, returned for the Cubes type; every other type
 * goes to the base container.
 */
using UnityEngine;

namespace CyreLor
{
    public class ReferencesContainerCraft : ReferencesContainerBase
    {
        #region Fields

        [SerializeField]
        private ReferenceCubes cubes;

        #endregion

        #region ReferencesContainerBase

        public override T GetRefs<T>(ReferenceType type)
        {
            switch (type)
            {
                case ReferenceType.Cubes: return cubes as T;
            }
            return base.GetRefs<T>(type);
        }


        #endregion
    }
}
