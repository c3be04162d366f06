/*
 * Gives a skinned mesh a random variant. The mesh number is 1 to meshVariants, and a meshVariants
 * of zero yields 1. The mesh path pads the number to two digits after an underscore; the material
 * path appends the bare number, an underscore and the material index. For example, roll 2 with
 * material 5 loads "head_02" and "head2_5" under the given folders.
 */
using System;
using UnityEngine;

namespace CyreLor
{
	[Serializable]
	public class CustomizeSkin
	{
		[SerializeField]
		SkinnedMeshRenderer skin;

		[SerializeField]
		string resourceMesh = "head";

		[SerializeField]
		string resourceMaterial = "head";

		[SerializeField]
		int meshVariants;

		public void Apply(int material, string meshesPath, string materialsPath)
		{
			var mesh = UnityEngine.Random.Range(0, meshVariants) + 1;
			skin.sharedMesh = (Mesh)Resources.Load(meshesPath + resourceMesh + "_" + (mesh < 10 ? "0" : string.Empty) + mesh);
			skin.sharedMaterial = (Material)Resources.Load(materialsPath + resourceMaterial + mesh + "_" + material);
		}
	}
}
