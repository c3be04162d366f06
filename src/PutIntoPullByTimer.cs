/*
 * Each time the object is enabled, waits timer seconds and then returns the particle system to the
 * effects pool under id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public class PutIntoPullByTimer : MonoBehaviour
	{
		[SerializeField] private ParticleSystem particleSystem;
		[SerializeField, CyreLor.ATTRIBUTES.EffectSelector] private int id = -1;
		[SerializeField] private float timer = 1.5f;

		private void OnEnable()
		{
			// The coroutine runs through the shared coroutine service and starts again on every
			// enable.
			ExtensionsBase.Instance<ICoroutines>(StaticType.Coroutines).StartStaticCoroutine(this, PutIntoPull(timer));
		}

		private IEnumerator PutIntoPull (float time)
		{
			yield return new WaitForSeconds(time);
			ExtensionsBase.Instance<IEffects>(StaticType.Effects).PutIntoPool (id, particleSystem);
		}
	}
}
