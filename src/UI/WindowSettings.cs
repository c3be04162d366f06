/*
 * Switches between settings tabs: each SettingGroup child acts as a tab, and a SettingsGroupClick
 * message hides every tab, then shows the one registered for the clicked group's type. Start adds
 * the UI service as a subscriber, registers the window with it, then collects the groups. Clicks
 * need Start to have run, since both collections are filled there.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.UI
{
	public class WindowSettings : Window
	{
		private ISettingGroup[] settingGroupContainer;
		private Dictionary<OptionsGroupType, ISettingGroup> settingGroups;
		private System.Collections.Generic.List<ISubscriber> subscribers = new System.Collections.Generic.List<ISubscriber>();

		private void CloseAllTabs()
		{
			// The array is used rather than the dictionary, so groups left out of the dictionary
			// by an Empty or repeated type are hidden too.
			for (int i = 0; i < this.settingGroupContainer.Length; i++)
			{
				this.settingGroupContainer[i].Show(false);
			}
		}
		private void ShowSettingsGroup(OptionsGroupType type)
		{
			this.CloseAllTabs();
			ISettingGroup iSettingGroup;
			if (this.settingGroups.TryGetValue(type, out iSettingGroup))
			{
				// If no group is registered for the type, every tab stays hidden.
				iSettingGroup.Show(true);
			}
		}
		private void FillSettingGroupsDictionary()
		{
			// GetComponentsInChildren skips inactive objects by default, so groups that are
			// inactive at this moment are not collected.
			this.settingGroupContainer = base.GetComponentsInChildren<SettingGroup>();
			if (this.settingGroups == null)
			{
				this.settingGroups = new Dictionary<OptionsGroupType, ISettingGroup>();
			}
			for (int i = 0; i < this.settingGroupContainer.Length; i++)
			{
				// The first group of each type wins. Later groups with the same type, and groups
				// of type Empty, stay out of the dictionary.
				if (!this.settingGroups.ContainsKey(this.settingGroupContainer[i].Type))
				{
					if (this.settingGroupContainer[i].Type != OptionsGroupType.Empty)
					{
						this.settingGroups.Add(this.settingGroupContainer[i].Type, this.settingGroupContainer[i]);
					}
				}
			}
		}

		public string Description
		{
			get
			{
				return "[WindowSettings] " + base.name;
			}
			set
			{
				base.name = value;
			}
		}
		public System.Collections.Generic.List<ISubscriber> Subscribers
		{
			get
			{
				return this.subscribers;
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
		public override void Reaction(Message message, object[] parameters)
		{
			base.Reaction(message, parameters);
			if (message != Message.SettingsGroupClick)
			{
				return;
			}
			ISettingGroup iSettingGroup = parameters.Get<ISettingGroup>(0);
			this.ShowSettingsGroup(iSettingGroup.Type);
		}
		protected override void Start()
		{
			base.Start();
			this.AddSubscriber(StaticType.UI.Instance());
			StaticType.UI.AddSubscriber(this);
			this.FillSettingGroupsDictionary();
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
			StaticType.UI.RemoveSubscriber(this);
		}
		public override void Show(bool show, object[] parameters)
		{
			base.Show(show, parameters);
			base.transform.SetAsLastSibling();
		}
	}
}
