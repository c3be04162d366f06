/*
 * Projectile component that receives settings and a Shell motion strategy in Init and starts a
 * lifetime timer. Physics steps are passed on to the shell. The projectile explodes when the timer
 * ends or when it touches a collider not registered to its own team. An explosion plays the vfx,
 * reports to the explosion system and destroys the object.
 */
using System.Collections;
using UnityEngine;


namespace CyreLor.WEAPONS
{
	
	public class ShellBehavior : MonoBehaviour, ITeam
	{
		[SerializeField]
		private ShellType type;

		[SerializeField]
		private Rigidbody rigidbody;
		
		[SerializeField]
		private int vfxId;
		
		
		public int PerformerId { get; set; }
		
		public int Team
		{
			get
			{
				return team;
			}
			set
			{
				team = value;
			}
		}

		public ShellType Type
		{
			get
			{
				return type;
			}
		}

		public Rigidbody Rig
		{
			get
			{
				return rigidbody;
			}
		}
		
		
		
		
		private Settings settings;
		private Shell shell;

		private int team;
		private Vector3 point = Vector3.zero;
		private bool exploded;

		
		
		public void Init(Settings settings, Shell shell)
		{
			this.settings = settings;
			this.shell = shell;

			// The lifetime is a random value from the LifeTime setting. When it expires, the
			// explosion passes no collider.
			StartCoroutine(LifeTime(settings[SettingName.LifeTime].RandomValue()));
		}

		private IEnumerator LifeTime(float t)
		{
			yield return new WaitForSeconds(t);
			Explosion(PerformerId, null);
		}

		private void FixedUpdate()
		{
			if (shell != null)
				shell.FixedUpdate();
		}
		private void OnTriggerEnter(Collider collider)
		{
			var col = StaticType.CollidersContainer.Instance<ICollidersContainer>().GetCollider(collider);
			// Colliders unknown to the container, or without a team controller, always trigger the
			// explosion.
			if (col != null)
			{
				var team = col.TeamController;
				if (team != null && team.Team == this.Team)
					return;
			}
			
			Explosion(PerformerId, collider);
		}

		private void Explosion(int perofrmerId, Collider collider)
		{
			// Blocks a second explosion if the timer and a contact both fire before the deferred
			// Destroy takes effect.
			if (exploded)
				return;
			exploded = true;
			StaticType.Effects.Instance<IEffects>().Play(vfxId, transform.position, transform.rotation);
			StaticType.ExplosionSystem.Instance<IExplosionSystem>().Explosion(PerformerId, vfxId, this.Team, transform.position, collider, settings);
			DestroyShell();
		}

		private void DestroyShell()
		{
			// Clearing shell stops FixedUpdate from being passed on before the deferred Destroy.
			shell = null;
			Destroy(gameObject);
		}
	}
}
