/*
 * Serializable inspector record pairing a WeaponClass with a RuntimeAnimatorController; both are
 * exposed read-only, so they come only from serialized data.
 */
using CyreLor;
using System;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class WeaponAnimatorController
    {
        [SerializeField] private RuntimeAnimatorController animatorController;

        [SerializeField] private string name = string.Empty;
        /// <summary>
        /// Defaults to AssaultRifle when not set in data.
        /// </summary>
        [SerializeField] private WeaponClass weaponClass = WeaponClass.AssaultRifle;

        public WeaponClass WeaponClass
        {
            get
            {
                return weaponClass;
            }
        }

        public RuntimeAnimatorController AnimatorController
        {
            get
            {
                return animatorController;
            }
        }
    }
}
