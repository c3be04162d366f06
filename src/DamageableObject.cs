/*
 * Turns an object into a hazard for players. Contacts reach CheckCollision through either the
 * collision or the trigger callback, and the configured damage type decides whether the player's
 * root IPlayerData is told to Suicide. When it receives a Destroy message, for example from
 * CrashableObject.Death, an Explosion-type object also asks the explosion system to blow up at its
 * position using its container settings.
 */
using CyreLor.ATTRIBUTES;
using UnityEngine;

namespace CyreLor
{
	public class DamageableObject : MonoBehaviour, IDamageableObject, ISubscriber
	{
		/// <summary>
		/// Selects the behaviour: StaticCollision and DynamicCollision act on contact, Explosion
		/// acts on Destroy, and any other value does nothing here.
		/// </summary>
		[SerializeField]
		private InteractDamageType damageType;

		[SerializeField]
		private SettingsContainer container;

		[SerializeField]
		private Rigidbody rigidbody;

		public string Description
		{
			get
			{
				return "[DamageableObject] " + name;
			}

			set
			{
				name = value;
			}
		}

		/// <summary>
		/// Only Destroy is handled. The explosion uses -1 for both the performer and the last
		/// argument, with this object's position and its full settings.
		/// </summary>
		public virtual void Reaction(Message message, params object[] parameters)
		{
			switch (message)
			{
				case Message.Destroy:
				{
					if (damageType == InteractDamageType.Explosion)
					{
						if (container == null)
						{
							Debug.LogErrorFormat(this, "'{0}' settings container is null!!!", name);
							// Without a container the error is logged and no explosion is
							// requested.
							break;
						}

						ExtensionsBase.Instance<IExplosionSystem>(StaticType.ExplosionSystem).Explosion(-1, transform.position, container.GetSettings(), -1);
					}
				}
                break;
			}

		}

		/// <summary>
		/// Both the collision and the trigger route into the same check, and each contact also logs
		/// a warning.
		/// </summary>
		private void OnCollisionEnter(Collision collision)
		{
			Debug.LogWarningFormat(this, "'{0}' OnCollisionEnter '{1}'", name, collision.collider.name);

			CheckCollision(collision.collider);
		}

		private void OnTriggerEnter(Collider collider)
		{
			Debug.LogWarningFormat(this, "'{0}' OnTriggerEnter '{1}'", name, collider.name);

			CheckCollision(collider);
		}

		private void CheckCollision(Collider collider)
		{
			Debug.LogWarningFormat(this, "'{0}' CheckCollision '{1}'", name, collider.name);

			// The handler is looked up on the collider's root transform, so child colliders of a
			// player still count. Non-player colliders are logged and ignored.
			var handler = collider.transform.root.GetComponent<IPlayerData>();
			if (handler == null)
			{
				Debug.LogWarningFormat(this, "'{0}' CheckCollision! Handler is null! '{1}'", name, collider.name);

				return;
			}

			switch (damageType)
			{
				// Any contact with a player kills it, regardless of speed.
				case InteractDamageType.StaticCollision:
				{
					handler.Suicide();
					break;
				}
				case InteractDamageType.DynamicCollision:
				{
					if (rigidbody != null)
					{
						// Kills only above the Speed setting. For example, with Speed 10, a
						// velocity magnitude of 12 calls Suicide and 8 does nothing. No rigidbody
						// means no effect.
						if (rigidbody.velocity.magnitude > container.GetSetting(SettingName.Speed).current)
						{
							handler.Suicide();
						}
					}
					break;
				}
			}
		}
	}
}
