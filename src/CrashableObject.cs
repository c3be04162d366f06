/*
 * Makes a scene object take damage and break apart. Start caches the optional destruction
 * components, gathers damage, sound and effect handlers as subscribers, takes its HP from the
 * settings container, and registers with the crashable and collider services. Hits arrive through
 * Process or GetDamage, which drive the shatter, fracture and destructible parts and lower HP. At
 * zero HP, either the crashable container accepts a destroy request or Death runs locally. Death
 * swaps in the crash models, disables the listed objects and notifies the subscribers in a fixed
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	public class CrashableObject : MonoBehaviour, ICrashable, ICollider, ISender
	{
		/// <summary>
		/// Defaults to -1 until it is set through Id. It is the key sent to the crashable container
		/// in DestroyRequest.
		/// </summary>
		[SerializeField]
		int id = -1;

		[SerializeField]
		GameObject[] crashModels;

		[SerializeField]
		SettingsContainer settings;

		[SerializeField]
		Clamper hp;

		/// <summary>
		/// A value of zero or less leaves the crash models active indefinitely. A positive value
		/// hides them after that many seconds.
		/// </summary>
		[SerializeField]
		float disableCrashModelDelay;

		/// <summary>
		/// If this is empty and the object is not tagged Exploder, Start fills it with this
		/// GameObject alone.
		/// </summary>
		[SerializeField]
		GameObject[] disableGameObjects;

		/// <summary>
		/// Guards Death so its effects, events and coroutine run at most once.
		/// </summary>
		bool crashed;

		IDestructible destructible;

		IShatter shatter;

		IFractured fractured;

		IDamageableObject damageable;

		/// <summary>
		/// Created lazily by the Subscribers getter, so always go through that property rather than
		/// this field.
		/// </summary>
		List<ISubscriber> subscribers;

		public int Id
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// Name and Description both read the GameObject name; setting Description renames the
		/// GameObject.
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		public string Description
		{
			get { return name; }
			set { name = value; }
		}

		public List<ISubscriber> Subscribers
		{
			get
			{
				if (subscribers == null)
				{
					subscribers = new List<ISubscriber>();
				}

				return subscribers;
			}
		}

		/// <summary>
		/// Null and duplicate subscribers are ignored, so a component registered twice gets each
		/// message only once.
		/// </summary>
		public void AddSubscriber(ISubscriber subscriber)
		{
			if (subscriber == null)
			{
				return;
			}

			if (Subscribers.Contains(subscriber))
			{
				return;
			}

			Subscribers.Add(subscriber);
		}

		public void RemoveSubscriber(ISubscriber subscriber)
		{
			Subscribers.Remove(subscriber);
		}

		/// <summary>
		/// Forwards each message to every subscriber in the order they were added.
		/// </summary>
		public void Event(Message message, params object[] parameters)
		{
			for (var idx = 0; idx < Subscribers.Count; idx++)
			{
				Subscribers[idx].Reaction(message, parameters);
			}
		}

		/// <summary>
		/// Crashable objects belong to no team.
		/// </summary>
		public ITeam TeamController { get { return null; } }

		/// <summary>
		/// Only the current value of the Damage setting is used; the collider, point-of-origin team
		/// and performer details beyond the id are ignored.
		/// </summary>
		public void Process(int performerId, Collider collider, Settings parameters, Vector3 point, int team)
		{
			GetDamage(performerId, parameters[SettingName.Damage].current, point);
		}

		void Start()
		{
			destructible = GetComponent<IDestructible>();
			shatter = GetComponent<IShatter>();
			fractured = GetComponent<IFractured>();
			damageable = GetComponent<IDamageableObject>();

			if (!gameObject.CompareTag("Exploder"))
			{
				// Exploder-tagged objects keep their serialized list as it is, even when it is
				// empty.
				if ((disableGameObjects == null) || (disableGameObjects.Length == 0))
				{
					disableGameObjects = new GameObject[1] { gameObject };
				}
			}

			if (damageable != null)
			{
				AddSubscriber(damageable);
			}

			if (GetComponent<ISoundSettings>() != null)
			{
				AddSubscriber(GetComponent<ISoundSettings>());
			}

			if (settings != null)
			{
				// Replaces the serialized hp with the HP setting from the container; without a
				// container the serialized value stays and a warning is logged.
				hp = settings.GetSetting(SettingName.HP);
			}
			else
			{
				Debug.LogWarningFormat(this, "{0} settings container is null! Please fix it!", name);
			}

			var effects = GetComponents<IEffectSettings>();
			for (var idx = 0; idx < effects.Length; idx++)
			{
				AddSubscriber(effects[idx]);
			}

			// Each registration is skipped when its service is absent, so the object still works
			// standalone.
			if (ExtensionsBase.Exists(StaticType.CrashableContainer))
			{
				ExtensionsBase.Instance<ICrashableContainer>(StaticType.CrashableContainer).AddCrashableObject(this);
			}

			if (ExtensionsBase.Exists(StaticType.CollidersContainer))
			{
				ExtensionsBase.Instance<ICollidersContainer>(StaticType.CollidersContainer).AddCollidable(GetComponentsInChildren<Collider>(), this);
			}
		}

		public void GetDamage(int performerId, float damage, Vector3 point)
		{
			// Hits on an object already at or below zero HP are ignored, which also stops repeated
			// destroy requests.
			if (hp.current <= 0)
			{
				return;
			}

			if (shatter != null)
			{
				shatter.Shatter(point);
			}

			if (fractured != null)
			{
				// The fracture force is ten times the damage, so a hit of 5 explodes the fracture
				// with 50.
				fractured.Explode(point, (damage * 10));
			}

			if (destructible != null)
			{
				destructible.ApplyDamage((int)damage);
			}

			// Example: with 30 HP, a hit of 40 leaves -10, which passes the check below.
			hp.current -= damage;
			if (hp.current <= 0)
			{
				// Death runs here when there is no crashable container or DestroyRequest(Id)
				// returns false. When the container accepts the request, Death is not called from
				// this method.
				if (!ExtensionsBase.Exists(StaticType.CrashableContainer) || !ExtensionsBase.Instance<ICrashableContainer>(StaticType.CrashableContainer).DestroyRequest(Id))
				{
					Death();
				}
			}
		}

		public void Death()
		{
			if (crashed)
			{
				return;
			}

			crashed = true;

			// Exploder-tagged objects are also handed to the Exploder service when it exists.
			if (gameObject.CompareTag("Exploder"))
			{
				if (ExtensionsBase.Exists(StaticType.Exploder))
				{
					ExtensionsBase.Instance<IExploder>(StaticType.Exploder).ExplodeObjects(gameObject);
				}
			}

			for (var idx = 0; idx < crashModels.Length; idx++)
			{
				if (crashModels[idx] == null)
				{
					Debug.LogErrorFormat("'{0}' contains null crash model!", name);
				}
				else
				{
					// Each crash model is detached before it is shown, so disabling its former
					// parent in the next loop does not hide it again.
					crashModels[idx].transform.SetParent(null);
					crashModels[idx].SetActive(true);
				}
			}

			for (var idx = 0; idx < disableGameObjects.Length; idx++)
			{
				disableGameObjects[idx].SetActive(false);
			}

			// Order matters to listeners: effect request, then sound request, then Destroy.
			// DamageableObject reacts to Destroy by possibly triggering an explosion.
			Event(Message.EffectRequest, new object[] { EffectTarget.Destroy });
			Event(Message.SoundRequest, new object[] { EffectTarget.Destroy });
			Event(Message.Destroy, new object[] { DestroyType.CrashableObject });

			if (disableCrashModelDelay > 0)
			{
				// Runs through the Coroutines service rather than this component's StartCoroutine.
				// Unity coroutines cannot run on a GameObject that has just been deactivated.
				ExtensionsBase.Instance<ICoroutines>(StaticType.Coroutines).StartStaticCoroutine(this, CrashModelsDisable(disableCrashModelDelay));
			}
		}

		/// <summary>
		/// After the delay, hides every non-null crash model and logs any null entries instead of
		/// failing on them.
		/// </summary>
		IEnumerator CrashModelsDisable(float time)
		{
			yield return new WaitForSeconds(time);

			for (var idx = 0; idx < crashModels.Length; idx++)
			{
				if (crashModels[idx] == null)
				{
					Debug.LogErrorFormat("'{0}' contains null crash model!", this.name);
				}
				else
				{
					crashModels[idx].SetActive(false);
				}
			}
		}
	}
}
