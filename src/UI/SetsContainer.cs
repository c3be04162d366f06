/*
 * Holds the inspector-set cloak sets and passes messages on. Subscribers are kept without
 * duplicates, and each Event call hands the message to them in list order. Start subscribes it to
 * the UI and adds the UI as its own subscriber. Incoming messages cause no action.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.UI
{

	public class SetsContainer : MonoBehaviour, ISetsContainer
	{
		[SerializeField] private CloakSet[] sets;

		/// <summary>
		/// The CloakSet array itself is returned as ICloakSet[], so callers share it.
		/// </summary>
		public ICloakSet[] Sets { get { return sets; } }

		public string Description { get { return "[SetsContainer] "; } set { } }

		private List<ISubscriber> subscribers = new List<ISubscriber>();
		public List<ISubscriber> Subscribers { get { return subscribers; } }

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
			subscribers.Remove(observer);
		}

		public void Event(Message type, params object[] parameters)
		{
			for (int i = 0; i < subscribers.Count; i++)
			{
				subscribers[i].Reaction(type, parameters);
			}
		}

		public void Reaction(Message type, params object[] parameters)
		{
			switch (type)
			{
				case Message.None: break;
			}
		}

		protected void Start()
		{
			StaticType.UI.AddSubscriber(this);
			AddSubscriber(StaticType.UI.Instance());
		}

		protected void OnDestroy()
		{
			// Only this container's subscription to the UI is removed; the UI stays in this
			// container's subscriber list.
			StaticType.UI.RemoveSubscriber(this);
		}

		public bool IsEmpty { get { return false; } }

		public StaticType StaticType { get { return global::CyreLor.StaticType.SetsContainer; } }

		public void SaveInstance() { StaticContainer.Set(StaticType, this); }

		public void DeleteInstance() { StaticContainer.Set(StaticType, null); }
	}
}
