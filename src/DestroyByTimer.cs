/*
 * Destroys its GameObject timer seconds after Start.
 */
using UnityEngine;

namespace CyreLor
{
	public class DestroyByTimer : MonoBehaviour
	{
		public float timer = 1.5f;
		private void Start()
		{
			Destroy(this.gameObject, timer);
		}
	}
}
