/*
 * Weapon model that adds a weapon class, a modules controller and an animator. When no animator is
 * assigned, it falls back to one on this GameObject on first access.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    public class ModelWeapon
            : Model
            , IWeaponModel
    {
        [SerializeField]
        private WeaponClass weaponClass;

        [SerializeField]
        private ModulesController modulesController;

        [SerializeField]
        private Animator animator;

        public Animator Animator
        {
            get
            {
                if (animator == null)
                {
                    animator = GetComponent<Animator>();
                }

                return animator;
            }
        }

        public IModulesController ModulesController { get { return modulesController; } }

        public override ModelType Type { get { return ModelType.Weapon; } }

        public WeaponClass WeaponClass { get { return weaponClass; } set { weaponClass = value; } }
    }
}
