/*
 * Base pick-up component. When a trigger contact passes Interact, it sends PickedUp and an
 * EffectRequest to its subscribers, then may disable its collider and deactivate the object. Start
 * registers child IPickUpSubscriber components as listeners, registers this object with child
 * IPickUpSender components, and adds sound and effect settings from the children. Drop and PickUp
 * switch physics, colliders and interactability, and an ItemDropped message triggers Drop.
 * Subclasses override the Interact overloads to decide who may take the item; the base overloads
 * accept every contact.
 */
using System.Collections.Generic;
using UnityEngine;


namespace CyreLor
{
	
	public class PickUpBase : MonoBehaviour, IPickUpItem
	{
		#region Unit
		[SerializeField]
		private Collider collider;
		
		/// <summary>
		/// Falls back to the first Collider on this object when none is serialized.
		/// </summary>
		private Collider Collider
		{
			get
			{
				if (collider == null)
				{
					collider = GetComponent<Collider>();
				}
				return collider;
			}
		}
		#endregion
		
		#region Commander
		private IInteractiveBehaviour interactiveBehaviour;

		private IInteractiveBehaviour InteractiveBehaviour
		{
			get
			{
				if (interactiveBehaviour == null)
				{
					interactiveBehaviour = GetComponent<IInteractiveBehaviour>();
				}
				return interactiveBehaviour;
			}
		}
		#endregion
		
		#region Field
		[SerializeField]
		private bool disableColliderAfterInteract = true;
		[SerializeField]
		private bool setActiveAfterInteract;

		protected bool SetActiveAfterInteract
		{
			get
			{
				return setActiveAfterInteract;
			}
			set
			{
				setActiveAfterInteract = value;
			}
		}
		#endregion
		
		#region Subscriber
		private List<ISubscriber> subscribers;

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
		/// Null and duplicate subscribers are ignored, so each subscriber is notified once per
		/// Event.
		/// </summary>
		public void AddSubscriber(ISubscriber subscriber)
		{
			if (subscriber == null)
				return;
			if (Subscribers.Contains(subscriber))
				return;

			Subscribers.Add(subscriber);
		}
		public void RemoveSubscriber(ISubscriber subscriber)
		{
			Subscribers.Remove(subscriber);
		}

		public void Event(Message message, params object[] parameters)
		{
			// Subscribers are called in the order they were added.
			for (int i = 0; i < Subscribers.Count; i++)
			{
				Subscribers[i].Reaction(message, parameters);
			}
		}
		#endregion

		#region ID
		public string Description
		{
			get
			{
				return "[WeaponPickUp] " + name;
			}

			set
			{
				name = value;
			}
		}
		#endregion

		#region Subscriber
		public virtual void Reaction(Message message, params object[] parameters)
		{
			switch (message)
			{
				case Message.ItemDropped:
					Drop();
					break;
			}
		}
		#endregion


		protected virtual void Start()
		{
			var subscribers = GetComponentsInChildren<IPickUpSubscriber>();

			for (int i = 0; i < subscribers.Length; i++)
			{
				AddSubscriber(subscribers[i]);
			}

			var senders = GetComponentsInChildren<IPickUpSender>();

			for (int i = 0; i < senders.Length; i++)
			{
				senders[i].AddSubscriber(this);
			}
			
			this.AddSubscriberFromChildren<ISoundSettings>(this);
			this.AddSubscriberFromChildren<IEffectSettings>(this);
		}

		/// <summary>
		/// Uses the non-forced Interact overload, which subclasses may override.
		/// </summary>
		private void OnTriggerEnter(Collider other)
		{
			if (this.Interact(other))
			{
				Event(Message.PickedUp);
				Event(Message.EffectRequest, EffectTarget.PickUp);

				if (disableColliderAfterInteract && Collider != null)
				{
					Collider.enabled = false;
				}

				if (setActiveAfterInteract)
				{
					gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Entry point for code-driven pickup. It uses the first collider found under the unit and
		/// the forced overload.
		/// </summary>
		public virtual bool Interact(IUnitController unit)
		{
			return Interact(unit.Transform.GetComponentInChildren<Collider>(), true);
		}

		protected virtual bool Interact(Collider collider, bool force)
		{
			return true;
		}

		protected virtual bool Interact(Collider collider)
		{
			return true;
		}
		
		public void PickUp()
		{
			Enable(false);
		}

		public void Drop()
		{
			Enable(true);
		}
	
		/// <summary>
		/// True makes the item pickable: the rigidbody stops being kinematic, every child collider
		/// is enabled and the interactive behaviour becomes interactable. False reverses each of
		/// these.
		/// </summary>
		private void Enable(bool value)
		{
			Debug.LogFormat(this, "[{0}] enable Pick Up: [{1}]", name.FormatString("color:green"), value.ToString().FormatString("color:white"));

			
			var rig = GetComponent<Rigidbody>();
			if (rig != null)
			{
				rig.isKinematic = !value;
			}

			var colliders = GetComponentsInChildren<Collider>();

			for (int i = 0; i < colliders.Length; i++)
			{
				colliders[i].enabled = value;
			}
			// The object is activated in both cases, so PickUp also makes a hidden item visible.
			gameObject.SetActive(true);
			
			
			if (InteractiveBehaviour != null)
			{
				InteractiveBehaviour.Interactable = value;
			}
		}
	}
}
