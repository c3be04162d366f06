/*
 * Collection of unit references behind the generic IReference API. Items lazily creates an empty
 * backing list and returns it converted to IReference, Save replaces the list from IReference
 * items, and CreateItem builds one unit reference from a dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	[System.Serializable]
	public class ReferenceUnitsHero : ReferenceCollection
	{
		[SerializeField]
		private List<ReferenceUnitHero> items;

		public ReferenceUnitsHero() { }

		public override List<IReference> Items
		{
			get
			{
				if(items == null)
				{
					items = new List<ReferenceUnitHero>();
				}

				return items.Convert<IReference, ReferenceUnitHero>();
			}
		}

		public void SetList(List<ReferenceUnitHero> list)
		{
			items = list;
		}

		public override void Save(List<IReference> list)
		{
			items = list.Convert<ReferenceUnitHero, IReference>();
		}

		public override IReference CreateItem(Dictionary<string, object> dictionary)
		{
			return new ReferenceUnitHero(dictionary);
		}
	}
}
