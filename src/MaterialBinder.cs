/*
 * Serializable inspector binding that links a physics material to a hit type and an effect id. The
 * id is picked through the EffectSelector attribute, and all values are exposed read-only.
 */
using System;
using CyreLor.ATTRIBUTES;
using UnityEngine;

namespace CyreLor
{
	[Serializable]
	public class MaterialBinder
	{
		[SerializeField]
		string name = string.Empty;

		[SerializeField]
		PhysicMaterial material;

		[SerializeField]
		HitType hit;

		[SerializeField]
		[EffectSelector]
		int id;

		public int ID => id;

		public string Name => name;

		public PhysicMaterial Material => material;

		public HitType Hit => hit;
	}
}
