/*
 * Lists battle maps each time the window is shown, replacing the previous map items under mapsRoot
 * with one new item per map from the scene manager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.UI
{
	public class WindowMode : Window
	{
		[SerializeField]
		private Transform mapsRoot;
		private List<IUIItem> items;

		private List<IUIItem> Items
		{
			get
			{
				if (this.items == null)
				{
					this.items = new List<IUIItem>();
				}
				return this.items;
			}
		}
		public string Description
		{
			get
			{
				return "[WindowMode] " + base.name;
			}
			set
			{
				base.name = value;
			}
		}
		public override void Show(bool show, object[] parameters)
		{
			base.Show(show, parameters);
			if (!show)
			{
				return;
			}
			List<IMapEntity> mapsByType = StaticType.SceneManager.Instance<ISceneManager>().GetMapsByType(MapType.Battle);
			Debug.LogWarningFormat(this, "'{0}' show: maps: '{1}'", new object[]
			{
				base.name,
				mapsByType.Count
			});
			// Old items are destroyed before the list is refilled, so repeated shows leave one
			// item per map rather than piling up. Hiding keeps them.
			for (int i = 0; i < this.Items.Count; i++)
			{
				this.Items[i].DestroySelf();
			}
			this.Items.Clear();
			for (int j = 0; j < mapsByType.Count; j++)
			{
				this.Items.Add(UIItemType.ItemMap.Create(this.mapsRoot, new object[]
				{
					mapsByType[j]
				}));
			}
		}
	}
}
