/*
 * Holds this game's reference collections as serialized fields and hands one out by ReferenceType
 * through GetRefs. Six types are answered here, and any other type is passed to the base
 * container. A T that does not match the stored field's type yields null through the as cast.
 */
using UnityEngine;

namespace CyreLor
{
	public class ReferencesContainerHero : ReferencesContainerBase
	{
		[SerializeField]
		private ReferenceUnitsHero units;
		[SerializeField]
		private ReferenceRoulettes roulettes;
		[SerializeField]
		private ReferenceActionsADS advertisements;
		[SerializeField]
		private ReferenceSeasons seasons;
		[SerializeField]
		private ReferenceRewardsCounter counterRewards;
		[SerializeField]
		private ReferenceTowersHero towers;

		public override T GetRefs<T>(ReferenceType type)
		{
			switch(type)
			{
				case ReferenceType.Units:
					return units as T;
				case ReferenceType.Roulettes:
					return roulettes as T;
				// The Actions type is served by the advertisements collection.
				case ReferenceType.Actions:
					return advertisements as T;
				case ReferenceType.Seasons:
					return seasons as T;
				case ReferenceType.CounterRewards:
					return counterRewards as T;
				case ReferenceType.Towers:
					return towers as T;
				default:
					return base.GetRefs<T>(type);
			}
		}
	}
}
