/*
 * Collection of reward-counter references exposed through the generic IReference list API. Items
 * creates an empty backing list on first read if there is none, then returns it converted to
 * IReference. Save replaces the backing list from IReference items, and CreateItem builds one
 * entry from a dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	[System.Serializable]
	public class ReferenceRewardsCounter : ReferenceCollection
	{
		[SerializeField]
		private List<ReferenceRewardCounter> items;

		public ReferenceRewardsCounter() { }

		public override List<IReference> Items
		{
			get
			{
				if(items == null)
				{
					items = new List<ReferenceRewardCounter>();
				}

				return items.Convert<IReference, ReferenceRewardCounter>();
			}
		}

		public void SetList(List<ReferenceRewardCounter> list)
		{
			items = list;
		}

		public override void Save(List<IReference> list)
		{
			items = list.Convert<ReferenceRewardCounter, IReference>();
		}

		public override IReference CreateItem(Dictionary<string, object> dictionary)
		{
			return new ReferenceRewardCounter(dictionary);
		}
	}
}
