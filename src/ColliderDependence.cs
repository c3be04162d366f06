/*
 * Pairs one collider with a damage multiplier set in the inspector. The hit processors look an
 * entry up by collider and scale their damage roll with GetMultiplier.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ColliderDependence
    {
        public ColliderDependence()
        {
        }

        public ColliderDependence(string name, Collider collider, float multiplier)
        {
            this.name = name;
            this.collider = collider;
            this.multiplier = multiplier;
        }

        [SerializeField] private Collider collider;

        [SerializeField] private ColliderType type;

        [SerializeField] private string name = string.Empty;

        [SerializeField] private float multiplier = 1f;


        public ColliderType Type
        {
            get
            {
                return type;
            }
        }


        public Collider Collider
        {
            get
            {
                return collider;
            }
        }


        /// <summary>
        /// Returns the multiplier only for the exact collider stored here and 1 for any other. For
        /// example, a multiplier of 2 turns 30 into 60 only for its own collider.
        /// </summary>
        public float GetMultiplier(Collider collider)
        {
            return (collider == this.collider) ? multiplier : 1f;
        }
    }
}
