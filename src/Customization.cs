/*
 * Picks one random material variant when the scene starts and applies it, with both resource
 * paths, to every skin entry.
 */
using UnityEngine;

namespace CyreLor
{
	public class Customization : MonoBehaviour
	{
		[SerializeField] private CustomizeSkin[] skin;
		[SerializeField] private int materialVariants = 10;
		[SerializeField] private string meshesPath = "Custom/Meshes/";
		[SerializeField] private string materialsPath = "Custom/Materials/";

		private void Start()
		{
			// Integer Random.Range excludes its upper bound, so 10 variants give 1 to 10.
			int variant = Random.Range(0, materialVariants) + 1;
			for (int i = 0; i < skin.Length; i++){
				skin[i].Apply(variant, meshesPath, materialsPath);
			}
		}
	}
}
