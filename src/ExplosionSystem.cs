/*
 * Resolves explosions. It finds colliders within the configured radius of the blast point, maps
 * them to game targets, and has each target processed after a delay that grows with its distance.
 * Subscribers get the Explosion message at once, before any delayed processing runs. Awake
 * registers the instance in StaticContainer and keeps it across scene loads, and OnDestroy removes
 * the registration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public class ExplosionSystem : MonoBehaviour, IExplosionSystem
	{
		[SerializeField] private LayerMask mask = new LayerMask();

		public string Description
		{
			get
			{
				return "[ExplosionSystem] " + name;
			}

			set
			{
				name = value;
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
			if (Subscribers.Contains(subscriber)) return;
			Subscribers.Add(subscriber);
		}

		public void RemoveSubscriber(ISubscriber subscriber)
		{
			Subscribers.Remove(subscriber);
		}

		public void Event(Message type, params object[] parameters)
		{
			for (int i = 0; i < Subscribers.Count; i++) Subscribers[i].Reaction(type, parameters);
		}

		public virtual void Reaction(Message message, params object[] parameters)
		{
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
				return StaticType.ExplosionSystem;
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

		public void Explosion(params object[] parameters)
		{
			ExplosionProcess(parameters);
			// Subscribers are told once the delayed processing has been scheduled, not after it
			// has completed.
			Event(Message.Explosion, parameters);
		}

		private void ExplosionProcess(params object[] parameters)
		{
			Vector3 point = parameters.Get<Vector3>(0);
			Settings settings = parameters.Get<Settings>(0);
			int performerId = parameters.Get<int>(0);
			int team = parameters.Get<int>(1);
			// The radius comes from the Radius entry of the passed Settings, and only colliders on
			// layers in mask are found.
			Collider[] colliders = Physics.OverlapSphere(point, settings[SettingName.Radius].current, mask);
			int count = 0;
			List<ICollider> process = new List<ICollider>(colliders.Length);
			for (int i = 0; i < colliders.Length; i++)
			{
				ICollider target = StaticType.CollidersContainer.Instance<ICollidersContainer>().GetCollider(colliders[i]);

				if (target == null) continue;

				// A target with several colliders in range is processed only once, using the first
				// of its colliders that was found; colliders with no registered target are
				// skipped.
				if (process.Contains(target)) continue;

				process.Add(target);
				count++;

				StartCoroutine(ExplosionDelay(performerId, point, target, colliders[i], settings, team));
			}

			Debug.Log("[Explosion process]: " + count + "; " + settings.ToString(), this);
		}

		private IEnumerator ExplosionDelay(int performerId, Vector3 point, ICollider target, Collider collider, Settings settings, int team)
		{
			Debug.LogFormat("ExplosionDelay: performerId: '{0}', point: '{1}', icollider: '{2}', collider: '{3}', settings: '{4}', team: '{5}'!",
				performerId, point, target.Name, collider.name, settings, team);
			// The delay is the distance divided by 100, in seconds, so a collider 50 units from
			// the point is processed after 0.5 seconds and nearer targets are handled first.
			yield return new WaitForSeconds(Vector3.Distance(point, collider.transform.position) / 100f);
			target.Process(performerId, collider, settings, point, team);
		}
	}
}
