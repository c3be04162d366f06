/*
 * Handles trigger contacts on a unit's attack collider. Each touch is resolved through the shared
 * collider container to a ColliderInfo. Gifts are collected, and any other target that passes the
 * filters is handed to the Recruiter with SetMine. DelayTime holds the time of the last recruit,
 * giving a 0.2 second cooldown.
 */
using UnityEngine;
using CyreLor.BOTS;

namespace CyreLor
{
	public class Attacker : MonoBehaviour
	{
		private IColliderInfoContainer container;
		private Recruiter recruiter;
		private PController pController;

		private ISoundSettings soundSettings;

		private float time = 0.2f;

		private void Start()
		{
			soundSettings = GetComponentInParent<ISoundSettings>();
			pController = GetComponentInParent<PController>();
			container = StaticType.CollidersContainer.Instance<IColliderInfoContainer>();
		}

		public float DelayTime { get; set; }
		public Recruiter Recruiter { get; set; }
		public PController Owner { get; set; }

		private void OnTriggerEnter(Collider other)
		{
			// With DelayTime 10.0, a touch at 10.15 is ignored because 0.15 < 0.2, while a touch
			// at 10.25 goes on.
			if (Time.time - DelayTime < time)
			{
				return;
			}

			// SetNeutral sets this to null, so a neutral unit's attacker ignores every contact.
			if (this.Recruiter == null)
			{
				return;
			}

			ColliderInfo info = container.GetInfo(other);

			if (info == null)
			{
				return;
			}

			if (info.IsGift)
			{
				// Only a controller with no AI or with a main AI collects the gift.
				if(pController.AI == null || pController.AI.Main)
				{
					info.Gift.Get(pController.IsMine);
				}

				return;
			}

			PController entranceTarget = info.PController;

			if (this.Recruiter.PController == entranceTarget)
			{
				return;
			}

			AI ai = info.AI;

			if (ai != null && ai.Owner == this.Owner)
			{
				return;
			}

			PlayerCrowd player = info.Player;

			// Count includes the leader, so a player with even one follower (Count 2) cannot be
			// taken.
			if(player != null && player.Count > 1)
			{
				return;
			}

			// Stamped before SetMine so the cooldown starts from this recruit.
			DelayTime = Time.time;
			this.Recruiter.SetMine(info, true);
		}
	}
}
