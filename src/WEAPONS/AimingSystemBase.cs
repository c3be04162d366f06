/*
 * Shared state and subscriber plumbing for aiming systems: obj is the transform that turns,
 * baseTransform is the reference, axis is the rotation axis and speed sets the slerp rate. Event
 * calls each subscriber's Reaction in order. Reaction is empty here and overridden by subclasses.
 */
using System.Collections.Generic;
using UnityEngine;


namespace CyreLor.WEAPONS
{
	public class AimingSystemBase : MonoBehaviour, IAimingSystem
	{

		[SerializeField]
		protected Transform obj;
		[SerializeField]
		protected Transform baseTransform;

		[SerializeField]
		protected Vector3 axis = Vector3.up;
		/// <summary>
		/// The value multiplies Time.deltaTime in the slerp factor. At 60 fps, a speed of 10 covers
		/// about 0.17 of the remaining angle each frame.
		/// </summary>
		[SerializeField]
		protected float speed = 10;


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
		/// Duplicates are skipped, so each subscriber hears an event only once.
		/// </summary>
		public void AddSubscriber(ISubscriber subscriber)
		{
			if (Subscribers.Contains(subscriber))
				return;

			Subscribers.Add(subscriber);
		}
		public void RemoveSubscriber(ISubscriber observer)
		{
			Subscribers.Remove(observer);
		}

		public void Event(Message message, params object[] parameters)
		{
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
				return "[AimingSystemBase]" + name;
			}

			set
			{
				name = value;
			}
		}
		#endregion

		public virtual void Reaction(Message message, params object[] parameters) { }
	}
}
