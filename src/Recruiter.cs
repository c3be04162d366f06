using System.Collections.Generic;
using UnityEngine;
using CyreLor.BOTS;

namespace CyreLor
{
	/// <summary>
	/// Sits on a crowd leader's action sphere and turns units into the crowd's followers. Each
	/// follower gets a point of its own in rings around the leader and follows it; a freed point
	/// is given to the next recruit.
	/// </summary>
	public class Recruiter : MonoBehaviour
	{
		/// <summary>
		/// Distance between the rings of points, and roughly between neighbours on a ring.
		/// </summary>
		[SerializeField] private float spacing = 2f;

		private DataUnitCrowd dataUnit;
		private Material material;
		private PlayerCrowd player;

		private List<Transform> points = new List<Transform>();
		private HashSet<Transform> busyPoints = new HashSet<Transform>();

		/// <summary>
		/// The leader's controller.
		/// </summary>
		public PController PController { get; private set; }

		/// <summary>
		/// The crowd's skin and team material, put on every recruit.
		/// </summary>
		public void SetData(DataUnitCrowd dataUnit, Material material)
		{
			this.dataUnit = dataUnit;
			this.material = material;
		}

		/// <summary>
		/// Finds the leader's parts and makes the leader's own attack sphere recruit for this crowd.
		/// Safe to call again: the leader's PlayerCrowd and attack sphere are added after the
		/// recruiter.
		/// </summary>
		public void Init()
		{
			PController = GetComponentInParent<PController>();
			player = GetComponentInParent<PlayerCrowd>();

			ColliderInfo leader = GetComponentInParent<ColliderInfo>();
			if (leader != null && leader.Attacker != null)
			{
				leader.Attacker.Recruiter = this;
				leader.Attacker.Owner = PController;
			}
		}

		private void Start()
		{
			Init();
		}

		/// <summary>
		/// Makes the unit a follower and returns its point. With takeOver the unit may belong to
		/// someone: another crowd loses it, and a lone leader is killed and the kill announced; a
		/// leader without AI (the local player) only dies and stops recruiting, so null is returned.
		/// </summary>
		public Transform SetMine(ColliderInfo info, bool takeOver)
		{
			if (player == null)
			{
				Init();
			}

			AI ai = info.AI;

			if (takeOver)
			{
				PlayerCrowd victim = info.Player;
				if (victim != null && victim != player && !victim.IsDead)
				{
					StaticType.UI.Reaction(Message.RequestPage, Page.Congratulation, player, victim);
					victim.SetDead(player);
					StaticType.AIDispatcher.Instance<IAIDispacther>().Kill(info.transform.position);
				}

				if (ai == null)
				{
					if (info.Attacker != null)
					{
						info.Attacker.Recruiter = null;
					}

					return null;
				}

				// The old crowd frees the unit's point in its own recruiter.
				if (ai.Owner != null && ai.Owner.ColliderInfo != null && ai.Owner.ColliderInfo.Player != null)
				{
					ai.Owner.ColliderInfo.Player.Remove(ai);
				}

				ai.Main = false;
			}

			Transform point = GetFreePoint();

			ai.MainTarget = point;
			ai.Owner = PController;
			ai.ClearActions();
			// A negative time follows the point without a limit.
			ai.AddAction(AIStatus.Calmness, ActionsFactory.CreateFollow(point, ai, -1f));

			if (dataUnit != null)
			{
				info.Customizer.SetData(dataUnit, material);
			}

			int team = PController.Team;
			info.Attacker.Recruiter = this;
			info.Attacker.Owner = PController;
			info.Attacker.gameObject.layer = LayerMask.NameToLayer("Player_" + team);
			ai.GameObject.layer = LayerMask.NameToLayer("Player");

			player.Add(ai);

			return point;
		}

		/// <summary>
		/// Frees a follower's point for the next recruit.
		/// </summary>
		public void Remove(Transform point)
		{
			if (point == null)
			{
				return;
			}

			busyPoints.Remove(point);
		}

		/// <summary>
		/// The first free point, inner rings first; a new one is added when all are taken. Ring k
		/// (from 1) holds 6k points at k times spacing from the leader.
		/// </summary>
		private Transform GetFreePoint()
		{
			for (int i = 0; i < points.Count; i++)
			{
				if (!busyPoints.Contains(points[i]))
				{
					busyPoints.Add(points[i]);
					return points[i];
				}
			}

			int index = points.Count;
			int ring = 1;
			int first = 0;
			while (index >= first + 6 * ring)
			{
				first += 6 * ring;
				ring++;
			}

			float angle = (index - first) * Mathf.PI * 2f / (6 * ring);
			float radius = ring * spacing;

			Transform point = new GameObject("Point_" + index).transform;
			point.SetParent(transform, false);
			point.localPosition = new Vector3(Mathf.Sin(angle) * radius, 0f, Mathf.Cos(angle) * radius);

			points.Add(point);
			busyPoints.Add(point);

			return point;
		}
	}
}
