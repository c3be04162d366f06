/*
 * Every third physics step, casts a ray up to 400 units along origin's forward on the masked
 * layers and gives the renderer it hits the transparent material. The normal material goes back on
 * the previous renderer when the hit changes or nothing is hit.
 */
using UnityEngine;

namespace CyreLor
{
	public class Transparenter : MonoBehaviour
	{
		[SerializeField] private Transform origin;
		[SerializeField] private Material transparentMaterial;
		[SerializeField] private Material normalMaterial;
		[SerializeField] private LayerMask mask = 0;

		private void Start()
		{
			if (origin == null) { origin = transform; }
		}

		RaycastHit hit;
		Renderer transparent;
		int frame;

		private void FixedUpdate()
		{
			frame++;

			if (frame % 3 != 0)
			{
				return;
			}

			if (Physics.Raycast(origin.position, origin.forward, out hit, 400, mask))
			{
				var renderer = hit.collider.GetComponent<Renderer>();
				if (transparent != renderer)
				{
					if (transparent != null)
					{
						transparent.material = normalMaterial;

					}

					transparent = renderer;
					transparent.material = transparentMaterial;

				}
			}
			else
			{
				if (transparent != null)
				{
					transparent.material = normalMaterial;
					transparent = null;
				}
			}
		}
	}
}
