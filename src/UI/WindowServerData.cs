/*
 * Shows two data snapshots, one for the server and one local, so the player can pick one. Awake
 * attaches both views and chains the click handlers. AfterShow fills the server view from
 * parameter 0 and the local view from parameter 1. Either click sends a UI reaction naming the
 * choice, then closes the window.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor.UI
{
	public class WindowServerData : Window
	{
		[SerializeField]
		private DataView serverView;
		[SerializeField]
		private DataView localView;

		protected override void Awake()
		{
			base.Awake();
			this.serverView.Attach();
			this.localView.Attach();
			DataView server = this.serverView;
			// Delegate.Combine keeps any handlers already on OnClick rather than replacing them.
			server.OnClick = (System.Action)System.Delegate.Combine(server.OnClick, new System.Action(this.OnServerClick));
			DataView local = this.localView;
			local.OnClick = (System.Action)System.Delegate.Combine(local.OnClick, new System.Action(this.OnLocalClick));
		}
		private void OnServerClick()
		{
			this.Reaction(StaticType.UI, Message.ServerClick, new object[0]);
			this.Close(-1f);
		}
		private void OnLocalClick()
		{
			this.Reaction(StaticType.UI, Message.LocalClick, new object[0]);
			this.Close(-1f);
		}
		protected override void AfterShow(object[] parameters)
		{
			base.AfterShow(parameters);
			this.serverView.Set(parameters.Get<Dictionary<string, object>>(0));
			this.localView.Set(parameters.Get<Dictionary<string, object>>(1));
		}
		protected override void AfterHide(object[] parameters)
		{
			base.AfterHide(parameters);
		}
	}
}
