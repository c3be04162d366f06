/*
 * Lists time-warp boosts in the shop as item views and keeps them in step with the warp data.
 * AfterShow loads warps and resources, points the player panel at the shop filter, and builds or
 * refreshes the views. It then subscribes to warp collection changes, which re-run the same
 * update. AfterHide and OnDestroy remove that subscription.
 */
using CyreLor.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace CyreLor
{
	public class WindowShopBoostMergeGame : Window
	{
		[SerializeField]
		private RectTransform warpElementsPlacer;
		private DataTimeWarps dataWarps;
		private DataResources dataResources;
		private Dictionary<DataTimeWarp, IUIItem> warpItems;
		protected override void Start()
		{
			base.Start();
		}
		protected override void AfterShow(object[] parameters)
		{
			base.AfterShow(parameters);
			// Warps are fetched only when the common profile exists; otherwise the previous value
			// stays, and if it is null UpdateWarps returns early.
			if (this.Exists(StaticType.ProfileCommon))
			{
				this.dataWarps = this.GetDatas<DataTimeWarps>(ReferenceType.TimeWarps);
			}
			this.dataResources = this.GetDatas<DataResources>(ReferenceType.Resources);
			PanelPlayer.Instance.Set(this.dataResources.Reference.FilterShops);
			this.UpdateWarps(this.dataWarps);
			if (this.dataWarps != null)
			{
				DataTimeWarps warps = this.dataWarps;
				warps.OnChangedCollection = (Action)Delegate.Combine(warps.OnChangedCollection, new Action(this.OnWarpsChanged));
			}
		}
		protected override void AfterHide(object[] parameters)
		{
			base.AfterHide(parameters);
			if (this.dataWarps != null)
			{
				DataTimeWarps warps = this.dataWarps;
				// Delegate.Remove matches by target and method, so a fresh delegate removes the
				// one added in AfterShow.
				warps.OnChangedCollection = (Action)Delegate.Remove(warps.OnChangedCollection, new Action(this.OnWarpsChanged));
			}
		}
		public void UpdateWarps(DataTimeWarps newWarps)
		{
			this.dataWarps = newWarps;
			if (this.dataWarps == null)
			{
				return;
			}
			// Views are built only when none exist yet. Later calls refresh only the items already
			// keyed in the dictionary.
			if (this.warpItems == null || this.warpItems.Count == 0)
			{
				this.warpItems = new Dictionary<DataTimeWarp, IUIItem>();
				foreach (DataTimeWarp warp in this.dataWarps.Items)
				{
					this.warpItems.Add(warp, this.CreateWarpView(warp));
				}
				return;
			}
			// Every stored item is cast to ItemShopBoostMergeGames, so the created view must be of
			// that type or the cast throws.
			foreach (DataTimeWarp warp in this.warpItems.Keys)
			{
				((ItemShopBoostMergeGames)this.warpItems[warp]).UpdateItem(warp);
			}
		}
		private IUIItem CreateWarpView(DataTimeWarp warp)
		{
			return UIItemType.ItemShopBoost.Create(this.warpElementsPlacer, new object[]
			{
				warp,
				base.Payer
			});
		}
		private void OnWarpsChanged()
		{
			this.UpdateWarps(this.dataWarps);
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (this.dataWarps != null)
			{
				DataTimeWarps warps = this.dataWarps;
				warps.OnChangedCollection = (Action)Delegate.Remove(warps.OnChangedCollection, new Action(this.OnWarpsChanged));
			}
		}
	}
}
