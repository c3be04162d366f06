/*
 * Keeps this object alive across scene loads.
 */
using UnityEngine;

namespace CyreLor
{
	public class DontDestroyScript : MonoBehaviour
	{
		private void Awake()
		{
			DontDestroyOnLoad(this);
		}
	}
}
