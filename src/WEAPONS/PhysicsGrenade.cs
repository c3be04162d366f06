/*
 * Shell thrown once by physics. Init adds a forward impulse of Speed times mass, a velocity change
 * of Speed, plus a random spin. It has no FixedUpdate steering.
 */
using UnityEngine;

namespace CyreLor.WEAPONS
{
	
	public class PhysicsGrenade : Shell
	{
		public override void Init(Rigidbody rigidbody, Transform target, Vector3 point, Vector3[] trajectory, Settings settings)
		{
			base.Init(rigidbody, target, point, trajectory, settings);
			rigidbody.AddForce(rigidbody.transform.forward * settings[SettingName.Speed].current * rigidbody.mass, ForceMode.Impulse);
			rigidbody.AddTorque(Random.insideUnitSphere, ForceMode.Impulse);
		}

	}
}
