/*
 * Turns obj toward a target around one axis. The target arrives in a Targetting message from the
 * controller. Update slerps obj toward the target while it lies within 30 of
 * baseTransform.forward, as AngleSigned measures it about axis, and back to the rest rotation
 * otherwise. Whenever the accepted target changes, it sends Targetting to its subscribers, such as
 * weaponBehavior. Destroy disables the component and Respawn re-enables it.
 */
using UnityEngine;


namespace CyreLor.WEAPONS
{
	[AddComponentMenu("CyreLor/Weapons/Aiming-Auto")]
	public class AimingSystemAuto : AimingSystemBase
	{
		[SerializeField]
		private Transform target;

		[SerializeField]
		private PController controller;

		[SerializeField]
		private WeaponBehavior weaponBehavior;
		
		

		private Transform priorTarget;

		public override void Reaction(Message type, params object[] parameters)
		{
			switch (type)
			{
				case Message.Targetting:
					this.target = parameters.Get<Transform>(0);
					break;


				case Message.Destroy:
					ColoredDebug.Log(name + " [Reaction on Destroy!]", this, "yellow");
					enabled = false;
					break;

				case Message.Respawn:
					enabled = true;
					break;
			}
		}

		/// <summary>
		/// Update does nothing while obj is null, so obj must be serialized or set here first.
		/// </summary>
		public void Init(Transform baseTransform)
		{
			this.baseTransform = baseTransform;
			obj = GetComponent<Transform>();
		}

		private void Start()
		{
			if (controller != null)
			{
				// Subscribes to the controller and to the HitPointsSystem on the controller's
				// object.
				controller.AddSubscriber(this);
				controller.GetComponent<HitPointsSystem>().AddSubscriber(this);
			}

			if (weaponBehavior != null)
			{
				this.AddSubscriber(weaponBehavior);
			}
		}

		private void SetTarget(Transform target)
		{
			// Sends only on a change, so a steady target does not resend Targetting every frame.
			if (priorTarget == target)
				return;

			priorTarget = target;
			ColoredDebug.Log("AimingSystem set target: [" + priorTarget.GetName() + "]", this, "orange");
			Event(Message.Targetting, priorTarget);
		}

		private void Update()
		{
			if (obj == null)
				return;

			if (target != null)
			{
				Vector3 direction = target.position - baseTransform.position;

				// A zero direction, meaning the target sits at baseTransform, leaves both the
				// rotation and the target state unchanged for that frame.
				if (direction != Vector3.zero)
				{
					if (Mathf.Abs(baseTransform.forward.AngleSigned(direction, axis)) < 30)
					{
						SetTarget(target);
						obj.rotation = Quaternion.Slerp(obj.rotation, Quaternion.LookRotation(direction), Time.deltaTime * speed);
					}
					else
					{
						SetTarget(null);
						obj.localRotation = Quaternion.Slerp(obj.localRotation, Quaternion.identity, Time.deltaTime * speed);
					}
				}
			}
			else
			{
				SetTarget(null);
				obj.localRotation = Quaternion.Slerp(obj.localRotation, Quaternion.identity, Time.deltaTime * speed);
			}

			// Projects the Euler angles onto axis. With axis up, (10, 45, 5) becomes (0, 45, 0),
			// so only rotation about the axis remains.
			obj.localEulerAngles = Vector3.Dot(obj.localEulerAngles, axis) * axis;
		}
	}
}
