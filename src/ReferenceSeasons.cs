/*
 * Collection of season references behind the generic IReference API. Items lazily creates an empty
 * backing list and returns it converted to IReference, Save replaces the list from IReference
 * items, and CreateItem builds one season from a dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	[System.Serializable]
	public class ReferenceSeasons : ReferenceCollection
	{
		[SerializeField]
		private List<ReferenceSeason> items;

		public ReferenceSeasons() { }

		public override List<IReference> Items
		{
			get
			{
				if(items == null)
				{
					items = new List<ReferenceSeason>();
				}

				return items.Convert<IReference, ReferenceSeason>();
			}
		}

		public void SetList(List<ReferenceSeason> list)
		{
			items = list;
		}

		public override void Save(List<IReference> list)
		{
			items = list.Convert<ReferenceSeason, IReference>();
		}

		public override IReference CreateItem(Dictionary<string, object> dictionary)
		{
			return new ReferenceSeason(dictionary);
		}
	}
}
