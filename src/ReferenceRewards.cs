using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	/// <summary>
	/// Place rewards keyed by finishing place; a dead player's reward sits under place -1.
	/// </summary>
	[Serializable]
	public class ReferenceRewardsPlace : ReferenceCollection
	{
		[SerializeField] private List<ReferenceRewardPlace> items;
		private Dictionary<long, ReferenceRewardPlace> itemsByPlace;


		public Dictionary<long, ReferenceRewardPlace> ItemsByPlace
		{
			get
			{
				// Built once on first read; entries added to items later are not picked up.
				// Duplicate places keep the last entry.
				if (itemsByPlace == null)
				{
					itemsByPlace = new Dictionary<long, ReferenceRewardPlace>();
					foreach (ReferenceRewardPlace item in items)
					{
						itemsByPlace[item.Place] = item;
					}
				}

				return itemsByPlace;
			}
		}

		public override List<IReference> Items => items.Convert<ReferenceRewardPlace>();
		public override IReference CreateItem(Dictionary<string, object> dictionary) => new ReferenceRewardPlace(dictionary);

		public override void Save(List<IReference> list)
		{
			items = list.Convert<ReferenceRewardPlace>();
		}
	}

	[Serializable]
	public class ReferenceRewardPlace : ReferenceRewardUniversal
	{
		[SerializeField] private long place;
		[SerializeField] private ReferencePriceAds priceAds;


		public ReferenceRewardPlace(Dictionary<string, object> dictionary) : base(dictionary)
		{
		}

		/// <summary>
		/// With ads, the reward is paid only after the ad price succeeds, and the callback, when
		/// given, hears the result. Without ads it is paid at once and false is returned.
		/// </summary>
		public bool Get(IPayer payer, bool ads, Action<bool> callback)
		{
			if (ads)
			{
				return priceAds.Pay(payer, (bool result) =>
				{
					if(callback != null)
					{
						callback(result);
					}

					OnPayComplete(payer, result, 1);
				});
			}

			OnPayComplete(payer, true, 1);

			return false;
		}

		/// <summary>
		/// Pays the reward count times, and only on a successful result.
		/// </summary>
		private void OnPayComplete(IPayer payer, bool result, int count)
		{
			if (result)
			{
				for (int i = 0; i < count; i++)
				{
					Pay(payer, null);
				}
			}
		}

		/// <summary>
		/// Place is the dictionary key in ReferenceRewardsPlace.ItemsByPlace.
		/// </summary>
		public long Place => place;
		public override Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> dictionary = base.Serialize();
			dictionary[nameof(place)] = place;
			dictionary[nameof(priceAds)] = priceAds.Serialize();

			return dictionary;
		}

		public override void Deserealize(Dictionary<string, object> dictionary)
		{
			base.Deserealize(dictionary);

			place = dictionary.Extract<long>(nameof(place));
			priceAds = new ReferencePriceAds(dictionary.Extract<Dictionary<string, object>>(nameof(priceAds)));
		}
	}
}
