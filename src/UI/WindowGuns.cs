/*
 * Builds a fixed number of selectable primary-weapon slot items under the guns scroller and relays
 * messages to its own subscriber list. Start adds the UI service instance as a subscriber, so
 * Event forwards each message to it. Then, only in play mode, Start builds the slots, and the slot
 * dictionary maps each slot index to its created item.
 */
using UnityEngine;

namespace CyreLor.UI
{
	public class WindowGuns : Window
	{
		[SerializeField]
		private GameObject gunsScroller;
		[SerializeField]
		private int slotsCount;
		[SerializeField]
		private GameObject itemScroller;
		[SerializeField]
		private GameObject itemContentContainer;
		/// <summary>
		/// Keys run from 0 to slotsCount - 1. The rebuild path destroys items by those keys, so
		/// they must match the count the slots were created with.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, IUIItem> slotsDictionary;
		private System.Collections.Generic.List<ISubscriber> subscribers = new System.Collections.Generic.List<ISubscriber>();

		public string Description
		{
			get
			{
				return "[WindowGuns] " + base.name;
			}
			set
			{
				base.name = value;
			}
		}
		public void AddSubscriber(ISubscriber subscribers)
		{
			if (this.subscribers.Contains(subscribers))
			{
				return;
			}
			this.subscribers.Add(subscribers);
		}
		public void RemoveSubscriber(ISubscriber observer)
		{
			this.subscribers.Remove(observer);
		}
		public void Event(Message type, params object[] parameters)
		{
			for (int i = 0; i < this.subscribers.Count; i++)
			{
				this.subscribers[i].Reaction(type, parameters);
			}
		}
		public override void Reaction(Message type, object[] parameters)
		{
			base.Reaction(type, parameters);
		}
		protected override void Start()
		{
			base.Start();
			this.AddSubscriber(StaticType.UI.Instance());
			if (!Application.isPlaying)
			{
				return;
			}
			this.FillContainerDictionary();
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
			StaticType.UI.RemoveSubscriber(this);
		}
		private void CloseWindow()
		{
			this.Show(false, new object[0]);
		}
		private void FillContainerDictionary()
		{
			// The first call only creates the dictionary. A later call destroys every previous
			// slot item before clearing, so no stale objects stay under the scroller.
			if (this.slotsDictionary == null)
			{
				this.slotsDictionary = new System.Collections.Generic.Dictionary<int, IUIItem>();
			}
			else
			{
				for (int i = 0; i < this.slotsCount; i++)
				{
					this.slotsDictionary[i].DestroySelf();
				}
				this.slotsDictionary.Clear();
			}
			for (int j = 0; j < this.slotsCount; j++)
			{
				this.slotsDictionary.Add(j, UIItemType.ItemWindowSelectItem.Create(this.gunsScroller.transform, new object[]
				{
					j,
					ItemShopType.ItemPrimary,
					WeaponSlot.Primary,
					true,
					true,
					true,
					this.itemScroller,
					this.itemContentContainer
				}));
			}
		}
	}
}
