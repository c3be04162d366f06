/*
 * Shell that steers along the trajectory points. It aims at the current point, advances to the
 * next one once within 2 units, and flies straight ahead after the last. Each physics step slerps
 * the rotation by AngularSpeed and pushes forward with Speed.
 */
using UnityEngine;


namespace CyreLor.WEAPONS
{
	
	public class Grenade : Shell
	{
		private Vector3 direction = Vector3.zero;
		/// <summary>
		/// Starts at 1 because point 0 is the launch position.
		/// </summary>
		private int currentPoint = 1;


		public override void FixedUpdate()
		{
			if (trajectory.Length > currentPoint)
			{
				direction = (trajectory[currentPoint]) - transform.position;

				if (Vector3.Distance(transform.position, trajectory[currentPoint]) < 2)
				{
					currentPoint++;
				}
			}
			else
			{
				direction = transform.forward;
			}
			

			Quaternion q = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), Time.fixedDeltaTime * settings[SettingName.AngularSpeed].current);
			rigidbody.MoveRotation(q);

			rigidbody.AddRelativeForce(0, 0, settings[SettingName.Speed].current);
		}
		

	}
}
