/*
 * Spawns projectile prefabs by ID in answer to ShellRequest messages from the Master static, using
 * the base container's cached loading. The new prefab's ShellBehavior gets the settings, a
 * Missile, Grenade or PhysicsGrenade object picked by the prefab's own Type, and the team and
 * performer ID. Instance finds a Shells object in the scene on first use.
 */
using UnityEngine;

namespace CyreLor.WEAPONS
{
	public class Shells : ResourcesContainer, ISubscriber
	{
		[SerializeField] private ShellResource[] shells;
		private static Shells instance = null;

		public static Shells Instance
		{
			get
			{
				if (instance == null)
				{
					// A found object is cached; when none exists, null is returned and the search
					// runs again on the next access.
					instance = FindObjectOfType<Shells>();
				}

				return instance;
			}
		}

		private void Start()
		{
			StaticType.Master.AddSubscriber(this);
		}

		private void OnDestroy()
		{
			StaticType.Master.RemoveSubscriber(this);
		}

		protected override IResource[] GetResources() { return shells; }


		public string Description { get { return name; } set { name = value; } }

		public void Reaction(Message type, params object[] parameters)
		{
			switch (type)
			{
				case Message.ShellRequest:
					Create(
	parameters.Get<int>(0),
	parameters.Get<int>(1),
	parameters.Get<Vector3>(0),
	parameters.Get<Quaternion>(0),
	parameters.Get<Transform>(0),
	parameters.Get<Vector3>(1),
	parameters.Get<Vector3[]>(0),
	parameters.Get<Settings>(0),
	parameters.Get<int>(2));
					break;
			}
		}

		private Shell Create(ShellType type, Rigidbody rigidbody, Transform target, Vector3 point, Vector3[] trajectory, Settings settings)
		{
			Shell shell = null;
			switch (type)
			{
				case ShellType.Missile:
					shell = new Missile();
					break;
				case ShellType.Grenade:
					shell = new Grenade();
					break;
				case ShellType.PhysicsGrenade:
					shell = new PhysicsGrenade();
					break;
			}
			shell.Init(rigidbody, target, point, trajectory, settings);
			return shell;
		}

		public ShellBehavior Create(int id, int performerId, Vector3 position, Quaternion rotation, Transform target, Vector3 point, Vector3[] trajectory, Settings settings, int team)
		{
			// An unknown ID or a failed load gives null, which is logged and returned.
			var go = Instantiate(id, position, rotation);

			if (go == null)
			{
				ColoredDebug.Log("Shell [" + id + "] does not exist!", null, "red");
				return null;
			}

			ColoredDebug.Log("Shell [" + id + "] exists!", null, "green");

			var sb = go.GetComponent<ShellBehavior>();
			// The prefab must carry a ShellBehavior, whose Type and Rig pick and drive the shell
			// object.
			sb.Init(settings, Create(sb.Type, sb.Rig, target, point, trajectory, settings));
			sb.Team = team;
			sb.PerformerId = performerId;

			return sb;
		}
	}
}
