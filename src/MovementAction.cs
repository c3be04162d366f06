/*
 * Action that moves the owning AI to a fixed point. It ends on the first Process call where
 * MoveToPoint reports arrival within stopDistance.
 */
using CyreLor.ATTRIBUTES;
using CyreLor.BOTS;
using UnityEngine;

namespace CyreLor
{
	public class MovementAction : AIActionBase
	{
		Vector3 point = new Vector3 ();
		float stopDistance = 2f;

		public MovementAction (Vector3 point, float stopDistance, AI owner)
		{
			this.point = point;
			this.stopDistance = stopDistance;
			this.owner = owner;
		}

		public override AIAction ActionType
		{
			get
			{
				return AIAction.Movement;
			}
		}

		public override void Process ()
		{
			base.Process ();

			// There is no timeout, so an unreachable point keeps this action running.
			if (owner.MoveToPoint (point, stopDistance))
			{
				End ();
			}
		}

		public override string ToString()
		{
			return "{Action::Movement; Point::" + point + "; Distance::" + stopDistance + "}";
		}
	}
}
