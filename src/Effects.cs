/*
 * Global effects service. It spawns particle effects by id from the resource container, keeps
 * inactive instances in per-id pools for reuse, and turns hit reports into effects by looking up
 * the surface material. Awake registers the instance in StaticContainer, which is how
 * EffectSetting reaches it, and OnDestroy clears that entry. A hit goes from Reaction or
 * Play(HitType, RaycastHit) through the material table to an effect id, and then to the id-based
 * Play, which tries the pool before instantiating.
 */
using System.Collections.Generic;
using CyreLor.ATTRIBUTES;
using UnityEngine;

namespace CyreLor
{
	public class Effects : ResourcesContainer, IEffects
	{
		[SerializeField] private FXEffect[] effects;
		[SerializeField] private PhysicMaterial defaultMaterial;
		[SerializeField] private MaterialBinder[] materialBinders;
		[SerializeField] private bool debug = false;

		private Transform poolRoot = null;
		/// <summary>
		/// Pools keyed by effect id; each list is drained from its front, so the oldest pooled
		/// instance is reused first.
		/// </summary>
		private Dictionary<int, List<ParticleSystem>> pull = new Dictionary<int, List<ParticleSystem>>();

		private Dictionary<PhysicMaterial, List<MaterialBinder>> materials;
		/// <summary>
		/// Built on first use by grouping binders under their PhysicMaterial in serialized order;
		/// several binders can share one material, each for a different hit type.
		/// </summary>
		private Dictionary<PhysicMaterial, List<MaterialBinder>> Materials
		{
			get
			{
				if (materials == null)
				{
					materials = new Dictionary<PhysicMaterial, List<MaterialBinder>>();
					for (int i = 0; i < materialBinders.Length; i++)
					{
						if (!materials.ContainsKey(materialBinders[i].Material)) materials.Add(materialBinders[i].Material, new List<MaterialBinder>());
						materials[materialBinders[i].Material].Add(materialBinders[i]);
					}
				}
				return materials;
			}
		}

		public Transform Container
		{
			get
			{
				if (container == null) container = transform;
				return container;
			}
		}

		public string Description
		{
			get
			{
				return name;
			}

			set
			{
				name = value;
			}
		}

		public void Reaction(Message type, params object[] parameters)
		{
			switch (type)
			{
				case Message.Hit:
					Play(parameters.Get<HitType>(0), parameters.Get<PhysicMaterial>(0), parameters.Get<Vector3>(0), parameters.Get<Vector3>(1));
					break;

				case Message.Destroy:
					Play(parameters.Get<int>(0), parameters.Get<Transform>(0));
					break;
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

		public void Event(Message message, params object[] parameters)
		{
			for (int i = 0; i < Subscribers.Count; i++) Subscribers[i].Reaction(message, parameters);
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
				return StaticType.Effects;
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

		protected override IResource[] GetResources()
		{
			return effects;
		}

		public void Play(HitType hit, RaycastHit raycastHit)
		{
			Play(hit, raycastHit.collider.sharedMaterial, raycastHit.point, raycastHit.normal);
		}

		public void PutIntoPool(int id, ParticleSystem particles)
		{
			if (particles == null) return;

			List<ParticleSystem> list = null;

			if (!pull.TryGetValue(id, out list))
			{
				list = new List<ParticleSystem>();
				pull[id] = list;
			}

			list.Add(particles);
			// Parenting under the inactive pool root takes the instance out of the active
			// hierarchy until it is reused.
			particles.transform.SetParent(poolRoot);
		}

		public ParticleSystem GetFromPool(int id)
		{
			List<ParticleSystem> list = null;

			if (!pull.TryGetValue(id, out list)) return null;

			if (list.Count == 0) return null;

			ParticleSystem particles = list[0];

			list.RemoveAt(0);

			return particles;
		}

		public void Play(HitType hit, PhysicMaterial material, Vector3 point, Vector3 normal)
		{
			if (hit == HitType.None) return;
			if (debug) Debug.LogFormat(this, "Play hit: {0}; material: {1}; point: {2}; normal: {3}", hit, material.GetName(), point, normal);

			if (material == null) material = defaultMaterial;

			int index = -1;
			List<MaterialBinder> list = null;
			// An unknown material also falls back to the default material's binders; the hit is
			// logged as an error and dropped only when both lookups fail.
			if (!Materials.TryGetValue(material, out list) && !Materials.TryGetValue(defaultMaterial, out list))
			{
				Debug.LogError("Play hit: " + hit + "; material: " + (material == null ? "null" : material.name) + "; point: " + point + "; normal: " + normal, this);
				return;
			}

			// Scans every binder, so if several match the hit type the last one wins. With no
			// match, index stays -1 and the id-based Play returns null without spawning anything.
			for (int i = 0; i < list.Count; i++)
			{
				var binder = list[i];
				if (binder.Hit != hit) continue;
				index = binder.ID;
			}

			Quaternion rotation = Quaternion.identity;
			// LookRotation points the effect's forward axis along the surface normal; a zero
			// normal keeps the identity rotation.
			if (normal != Vector3.zero) rotation = Quaternion.LookRotation(normal);
			Play(index, point, rotation);
		}

		public Transform Play(int id, Vector3 position, Quaternion rotation)
		{
			if (debug) Debug.LogFormat(this, "Play: [{0}]; position: {1}; rotation: {2}", id, position, rotation);

			if (id < 0) return null;
			// A pooled instance, when one exists, is reactivated, moved out of the hidden pool
			// root to sit under this object, and restarted; otherwise a new one is instantiated.
			ParticleSystem particles = GetFromPool(id);
			if (particles != null)
			{
				particles.gameObject.SetActive(true);
				particles.transform.SetParent(transform);
				particles.Play();
			}
			Transform tr = particles == null ? Instantiate(id)?.transform : particles.transform;

			if (tr == null) return null;

			if (debug) Debug.LogFormat(tr, "Play instantiated: [{0}]; position: {1}; rotation: {2}", tr.name, position, rotation);
			tr.position = position;
			// Rotation is applied only to effects flagged to rotate. The id also indexes the
			// serialized effects array here, so it must lie within that array.
			if (effects[id].Rotate) tr.rotation = rotation;

			return tr;
		}

		/// <summary>
		/// Always instantiates and does not use the pool. With setParent the effect becomes a child
		/// that keeps its local pose and follows the parent; otherwise it copies the parent's world
		/// position and rotation once and stays there.
		/// </summary>
		public void Play(int id, Transform parent, bool setParent = false)
		{
			if (id < 0) return;
			GameObject go = Instantiate(id);
			if (go == null) return;

			Transform tr = go.transform;
			if (setParent) tr.SetParent(parent, false);
			else
			{
				tr.position = parent.position;
				tr.rotation = parent.rotation;
			}
		}

		private void Start()
		{
			// The pool root is created inactive under this object, so pooled instances parented to
			// it stay hidden.
			poolRoot = new GameObject("pool").transform;
			poolRoot.SetParent(transform);
			poolRoot.gameObject.SetActive(false);
		}

		private void Awake()
		{
			SaveInstance();
			DontDestroyOnLoad(gameObject);
		}

		private void OnDestroy()
		{
			DeleteInstance();
		}
	}
}
