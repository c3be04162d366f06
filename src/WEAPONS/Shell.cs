/*
 * Plain, non-component base for projectile motion. Init stores the rigidbody, target, fallback
 * point, trajectory and settings, and ShellBehavior calls FixedUpdate every physics step. Init
 * must run first, because transform is taken from the rigidbody there.
 */
using UnityEngine;


namespace CyreLor.WEAPONS
{
	
	public abstract class Shell
	{
		protected Rigidbody rigidbody;
		protected Transform target;
		protected Vector3[] trajectory;
		protected Settings settings;

		protected Transform transform;
		protected Vector3 point = Vector3.zero;
		
		

		public virtual void FixedUpdate()
		{
			
		}

		public virtual void Init(Rigidbody rigidbody, Transform target, Vector3 point, Vector3[] trajectory, Settings settings)
		{
			this.rigidbody = rigidbody;
			this.target = target;
			this.point = point;
			this.trajectory = trajectory;
			this.settings = settings;
			transform = rigidbody.transform;

			ColoredDebug.Log(rigidbody.name + " Init: [" + target.GetName() + "]", rigidbody, "red");
		}
	}
}
