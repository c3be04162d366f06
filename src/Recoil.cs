/*
 * Drives one recoil value over time from a coroutine hosted by a MonoBehaviour. The value rises to
 * a peak, then falls back to zero at a third of the rising speed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    //-------------------------------------------------------------------------
    // CLASS: Recoil
    /// <summary>The weapon recoil.</summary>
    [Serializable]
    public class Recoil
    {
        [SerializeField] private float power = 5f;

        [SerializeField] private float speed = 30f;

        private Coroutine routine;



        private float value;
        public float Value
        {
            get
            {
                return value;
            }
        }



        //--------------------------------------------
        // METHODS

        /// <summary>Starts the recoil animation.</summary>
        /// <param name="behavior">The behaviour that runs the recoil routine.</param>
        /// <param name="power">The recoil power.</param>
        public void Start(MonoBehaviour behavior,float power)
        {
            this.power = power;

            if(routine!=null)
            {
                behavior.StopCoroutine(routine);
            }

            // The stored handle lets the next Start stop the running curve. The value is not
            // reset, so a new kick continues from the current level.
            routine = behavior.StartCoroutine(RecoilRoutine());
        }


        private IEnumerator RecoilRoutine()
        {
            // With power 5 and speed 30, the rise takes about 0.17 s and the fall about 0.5 s. If
            // the value already exceeds a lower new power, it snaps down to that power.
            while(value<power)
            {
                value += Time.deltaTime * speed;
                 
                yield return null;
            }


            value = power;


            while(value>0f)
            {
                value -= Time.deltaTime* speed/3f;

                yield return null;
            }

            value = 0f;
        }
    }
}
