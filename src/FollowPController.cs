/*
 * Follow action targeting a PController. It calls owner.Follow on the controller's position every
 * Process call, and ends when Follow returns true or the time limit passes.
 */
using CyreLor.ATTRIBUTES;
using CyreLor.BOTS;
using UnityEngine;

namespace CyreLor
{
	public class FollowPController : AIActionBase
	{
		PController target;
		float time = 25f;
		bool infinity;

		public FollowPController (PController target, AI owner, float time)
		{
			this.target = target;
			this.owner = owner;
			// A negative time disables the limit; the stored 10 is never compared because the
			// infinity test comes first.
			this.infinity = time < 0;
			if (infinity)
			{
				this.time = 10f;
			}
			else
			{
				this.time = time;
			}
		}

		public override AIAction ActionType
		{
			get
			{
				return AIAction.Follow;
			}
		}

		public override void Process ()
		{
			base.Process ();
			// Example: with time 8 and a start at 3.0, it ends at or after 11.0, unless Follow
			// succeeds earlier.
			if (owner.Follow (target.position) || (!infinity && (Time.time - startTime) >= time))
			{
				End ();
			}
		}

		public override string ToString()
		{
			return "{Action::Follow; Target::" + target.GetName () + "}";
		}
	}
}
