/*
 * Action that expands a waypoint route into queued actions on its first Process call. Each
 * waypoint becomes a Calmness movement action, with a random chance of a rest after it. A
 * follow-up patrol is queued according to the way's mode, and the action ends at once.
 */
using CyreLor.ATTRIBUTES;
using CyreLor.BOTS;
using UnityEngine;

namespace CyreLor
{
	public class PatrolAction : AIActionBase
	{
		Way way;
		int startIndex;
		bool reverse;

		public PatrolAction (Way way, AI owner, int startIndex, bool reverse)
		{
			this.way = way;
			this.owner = owner;
			this.startIndex = startIndex;
			this.reverse = reverse;
		}

		public override AIAction ActionType
		{
			get
			{
				return AIAction.Patrol;
			}
		}

		protected override void Begin ()
		{
			base.Begin ();
			// Ends immediately; the actions queued below carry out the actual patrol.
			End ();
			var idx = startIndex;
			// Forward runs from startIndex to the last waypoint. Reverse stops before index 0, so
			// with four waypoints a reverse start at 3 visits 3, 2 and 1.
			while (reverse ? idx > 0 : idx < way.Waypoints.Length)
			{
				owner.AddAction (AIStatus.Calmness, ActionsFactory.CreateAction (AIAction.Movement, way.Waypoints [idx].Position, 0.25f, owner));
				// Range with integer bounds excludes 2, so it returns 0 or 1 and a 5-second rest
				// follows about half of the waypoints.
				if (Random.Range (0, 2) > 0)
				{
					owner.AddAction (AIStatus.Calmness, ActionsFactory.CreateAction (AIAction.Rest, 5f, owner));
				}
				idx += reverse ? -1 : 1;
			}

			if (way.Mode == PatrolMode.Cycle)
			{
				// Cycle restarts from index 0 in the same direction.
				owner.AddAction (AIStatus.Calmness, ActionsFactory.CreateAction (AIAction.Patrol, way, owner, 0, reverse));
			}
			if (way.Mode == PatrolMode.Round)
			{
				// Round flips direction from the far end. After a forward pass it starts reversed
				// at the last index; after a reverse pass it starts forward at 0.
				owner.AddAction (AIStatus.Calmness, ActionsFactory.CreateAction (AIAction.Patrol, way, owner, (reverse ? 0 : (way.Waypoints.Length - 1)), ! reverse));
			}
		}

		public override string ToString()
		{
			return "{Action::Patrol; Way::" + way + "; Start Index::" + startIndex + "}";
		}
	}
}
