/*
 * Turns the main menu's exit request into an exit confirmation: on MainMenuToExit it sends
 * ApplyExitWindow with the translated exit caption and Page.None to its own subscribers. Start
 * registers the window with the UI service and adds that service as a subscriber, so the two pass
 * messages both ways. OnDestroy removes the window from the service.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.UI
{
	public class WindowMainMenu : Window
	{
		private System.Collections.Generic.List<ISubscriber> subscribers = new System.Collections.Generic.List<ISubscriber>();

		public string Description
		{
			get
			{
				return "[WindowMainMenu] " + base.name;
			}
			set
			{
				base.name = value;
			}
		}
		public void AddSubscriber(ISubscriber subscribers)
		{
			// A subscriber already in the list is not added again, so each one gets a message once
			// per Event.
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
			if (type != Message.MainMenuToExit)
			{
				return;
			}
			this.Event(Message.ApplyExitWindow, new object[]
			{
				"iExitCaption".Translate().ToString(),
				Page.None
			});
		}
		protected override void Start()
		{
			base.Start();
			StaticType.UI.AddSubscriber(this);
			this.AddSubscriber(StaticType.UI.Instance());
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
			StaticType.UI.RemoveSubscriber(this);
		}
	}
}
