/*
 * Registry of destructible objects by id that sends explosion requests out as events and applies
 * explosions it receives. Start links it both ways with the net events dispatcher: the dispatcher
 * subscribes to this container's events, and the container subscribes to the dispatcher's
 * messages. A request is broadcast as FracturedRequest, and a FracturedReceive message calls
 * ExplosionReceive, which explodes the registered object. The registry survives scene loads and is
 * cleared only when a hangar map loads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public class FracturedContainer : MonoBehaviour, IFracturedContainer
	{
		private Dictionary<int, IFractured> objects;
		private Dictionary<int, IFractured> Objects
		{
			get
			{
				if (objects == null) objects = new Dictionary<int, IFractured>();
				return objects;
			}
		}

		private List<ISubscriber> subscribers;
		public List<ISubscriber> Subscribers
		{
			get
			{
				if (subscribers == null) subscribers = new List<ISubscriber>();
				return subscribers;
			}
		}

		public void AddSubscriber(ISubscriber subscriber)
		{
			if (subscriber == null) return;
			if (Subscribers.Contains(subscriber)) return;
			Subscribers.Add(subscriber);
		}

		public void RemoveSubscriber(ISubscriber subscriber)
		{
			Subscribers.Remove(subscriber);
		}

		public void Event(Message message, params object[] parameters)
		{
			for (int i = 0; i < Subscribers.Count; i++) Subscribers[i].Reaction(message, parameters);
		}

		public string Description
		{
			get
			{
				return "[FracturedContainer] " + name;
			}

			set
			{
				name = value;
			}
		}

		public virtual void Reaction(Message message, params object[] parameters)
		{
			switch (message)
			{
				case Message.LevelLoaded:
					IMapEntity map = parameters.Get<IMapEntity>(0);
					// Only a hangar level clears the registry; other levels keep objects added
					// earlier.
					if (map != null && map.MapType == MapType.Hangar) Objects.Clear();
					break;

				case Message.FracturedReceive:
					ExplosionReceive(parameters.Get<int>(0), parameters.Get<Vector3>(0), parameters.Get<float>(0), parameters.Get<float>(1));
					break;

				default:
					break;
			}
		}

		public bool IsEmpty
		{
			get
			{
				return false;
			}
		}

		public StaticType StaticType
		{
			get
			{
				return StaticType.FracturedContainer;
			}
		}

		public void SaveInstance()
		{
			StaticContainer.Set(this.StaticType, this);
		}

		public void DeleteInstance()
		{
			StaticContainer.Set(this.StaticType, null);
		}

		private void Awake()
		{
			DontDestroyOnLoad(this);
			SaveInstance();
		}

		private void OnDestroy()
		{
			DeleteInstance();
		}

		private void Start()
		{
			AddSubscriber(StaticType.NetEventsDispatcher.Instance());
			StaticType.NetEventsDispatcher.AddSubscriber(this);
		}

		public void AddFracturedObject(IFractured obj)
		{
			// An id of -1 marks an object whose id was not computed; such an object is rejected
			// with an error instead of being stored.
			if (obj.Id == -1)
			{
				Debug.LogErrorFormat(this, "Fractured object '{0}' has '-1' id!!! Recalculate id!", obj.Name);
				return;
			}

			// A second object with the same id replaces the first.
			Objects[obj.Id] = obj;
		}

		/// <summary>
		/// For an unknown id it returns false and broadcasts nothing; otherwise it sends the id,
		/// point, force and radius to subscribers and returns true. Nothing explodes here; the
		/// explosion itself happens only through ExplosionReceive.
		/// </summary>
		public bool ExplosionRequest(int id, Vector3 point, float force, float radius)
		{
			IFractured value = null;
			if (!Objects.TryGetValue(id, out value))
			{
				Debug.LogWarningFormat(this, "Fractured Container does not contain Fractured object id '{0}'", id);
				return false;
			}
			Debug.LogFormat(this, "Fractured Container contains Fractured object id '{0}'", id);
			Event(Message.FracturedRequest, new object[] { id, point, force, radius });
			return true;
		}

		public void ExplosionReceive(int id, Vector3 position, float force, float radius)
		{
			IFractured value = null;
			if (!Objects.TryGetValue(id, out value))
			{
				Debug.LogWarningFormat(this, "Crashable Container does not contain crashable object id '{0}'", id);
				return;
			}
			// Unknown ids are logged and ignored, so a receive for an object that is not
			// registered here does nothing.
			value.Explode(position, force, radius, false, true, false, true);
		}
	}

}
