/*
 * Shows the hero window when entities are ready and, in dynamic mode, fills its root with one item
 * per unit asset found under the Entities/Units resources path. After each show it fires
 * InitSlots, whether or not items were made.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.UI
{
	public class WindowHero : Window
	{
		[SerializeField]
		private bool @dynamic;
		[SerializeField]
		private Transform root;
		[SerializeField]
		private ToggleContainer toggleContainer;

		public string Description
		{
			get
			{
				return "[WindowHero] " + this.name;
			}
			set
			{
				this.name = value;
			}
		}
		public override void Reaction(Message message, object[] parameters)
		{
			// Showing here, before base handling, passes on the same parameters that came with
			// EntitiesInited.
			if (message == Message.EntitiesInited)
			{
				this.Show(true, parameters);
			}
			base.Reaction(message, parameters);
		}
		protected override void AfterShow(object[] parameters)
		{
			Debug.Log("Parameters: " + parameters.Length);
			List<IUnitEntity> list = new List<IUnitEntity>(Resources.LoadAll<Unit>("Entities/Units"));
			// The items are made once; a later show keeps them, and the toggles wired to them.
			if (this.@dynamic && list != null && this.root.childCount == 0)
			{
				this.InstantiateAll(list);
			}
			base.Event(Message.InitSlots, new object[0]);
		}
		private void InstantiateAll(List<IUnitEntity> units)
		{
			Debug.Log("Units: " + units.Count);
			// The loop index is passed even past skipped null entries, so each item's index equals
			// its unit's position in the loaded list.
			for (int i = 0; i < units.Count; i++)
			{
				if (units[i] == null)
				{
					Debug.Log("units " + i + " is null");
				}
				else
				{
					units[i].ItemType.Create(this.root, new object[]
					{
						i,
						units[i].Name,
						units[i].Icon
					});
				}
			}
			if (this.toggleContainer != null)
			{
				this.toggleContainer.ReInit();
			}
		}
	}
}
