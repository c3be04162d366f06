/*
 * A loadable effect resource with an inspector flag, on by default, that tells whether the effect
 * is rotated.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class FXEffect : Resource
    {
        [SerializeField] private bool rotateEffect = true;
        public bool Rotate
        {
            get
            {
                return rotateEffect;
            }
        }
    }
}
