/*
 * Shell that homes on its target transform, or on the fixed point when there is no target. Each
 * physics step it turns by AngularSpeed and thrusts forward with Speed.
 */
using UnityEngine;

namespace CyreLor.WEAPONS
{
	
	public class Missile : Shell
	{
		private Vector3 direction = Vector3.zero;

		public override void FixedUpdate()
		{
			if (target != null)
			{
				direction = target.position - transform.position;
			}
			else
			{
				direction = (point) - transform.position;
			}
			

			Quaternion q = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), Time.fixedDeltaTime * settings[SettingName.AngularSpeed].current);
			rigidbody.MoveRotation(q);

			rigidbody.AddRelativeForce(0, 0, settings[SettingName.Speed].current);
		}
		
	}
}
