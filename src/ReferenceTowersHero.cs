/*
 * Collection of hero tower references behind the generic IReference API. Items lazily creates an
 * empty backing list and returns it converted, Save replaces the list from IReference items, and
 * CreateItem builds each entry through its dictionary constructor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	[System.Serializable]
	public class ReferenceTowersHero : ReferenceCollection
	{
		[SerializeField]
		private List<ReferenceTowerHero> items;

		public ReferenceTowersHero() 
		{ }

		public override List<IReference> Items
		{
			get
			{
				if(items == null)
				{
					items = new List<ReferenceTowerHero>();
				}

				return items.Convert<IReference, ReferenceTowerHero>();
			}
		}

		public void SetList(List<ReferenceTowerHero> list)
		{
			items = list;
		}

		public override void Save(List<IReference> list)
		{
			items = list.Convert<ReferenceTowerHero, IReference>();
		}

		public override IReference CreateItem(Dictionary<string, object> dictionary)
		{
			return new ReferenceTowerHero(dictionary);
		}
	}
}
