/*
 * Action that idles the owning AI. It ends on the first Process call at least time seconds after
 * it began.
 */
using CyreLor.ATTRIBUTES;
using CyreLor.BOTS;
using UnityEngine;

namespace CyreLor
{
	public class RestAction : AIActionBase
	{
		float time = 3f;

		public RestAction (float time,CyreLor. BOTS.AI owner)
		{
			this.time = time;
			this.owner = owner;
		}

		public override AIAction ActionType
		{
			get
			{
				return AIAction.Rest;
			}
		}
			
		public override void Process ()
		{
			base.Process ();

			// Example: with time 5 and a start at 20.0, it ends on the first Process at or after
			// 25.0.
			if (Time.time - startTime >= time)
			{
				End ();
			}
		}

		public override string ToString()
		{
			return "{Action::Rest}";
		}
	}
}
