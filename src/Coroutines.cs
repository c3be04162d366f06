/*
 * Runs coroutines on this behaviour on behalf of any object, tracking at most one coroutine per
 * sender key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class Coroutines : StaticBehaviour, ICoroutines
    {
        public override StaticType StaticType => CyreLor.StaticType.Coroutines;

        Dictionary<object, Coroutine> coroutines;

        public void StopStaticCoroutine(object sender)
        {
            Coroutine coroutine = null;
            if (coroutines != null && coroutines.TryGetValue(sender, out coroutine))
            {
                // The entry stays in the dictionary after stopping; the next start for this sender
                // overwrites it.
                StopCoroutine(coroutine);
            }
        }

        public void StartStaticCoroutine(object sender, IEnumerator method)
        {
            if (coroutines == null)
            {
                coroutines = new Dictionary<object, Coroutine>();
            }
            Coroutine current = null;
            // Starting again for the same sender stops its previous coroutine first, so each
            // sender has only one running through this class.
            if (coroutines.TryGetValue(sender, out current))
            {
                if (current != null)
                {
                    StopCoroutine(current);
                }
            }
            coroutines[sender] = StartCoroutine(method);
        }
    }
}
