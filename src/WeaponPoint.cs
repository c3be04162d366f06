/*
 * A ModelPoint that also carries a WeaponClass, set in the inspector or through the property.
 */
using CyreLor;
using UnityEngine;

namespace CyreLor
{
    public class WeaponPoint : ModelPoint
    {
        [SerializeField] private WeaponClass weaponClass;

        public WeaponClass WeaponClass
        {
            get
            {
                return weaponClass;
            }
            set
            {
                weaponClass = value;
            }
        }
    }
}
