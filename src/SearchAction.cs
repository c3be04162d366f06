/*
 * Action that waits for its timer and then asks the owning AI to search. The enemy flag is passed
 * through to that search.
 */
using CyreLor.ATTRIBUTES;
using CyreLor.BOTS;
using UnityEngine;

namespace CyreLor
{
	public class SearchAction : AIActionBase
	{
		bool enemy = false;
		float time = 3f;

		public SearchAction (float timer,CyreLor.BOTS.AI owner, bool enemy)
		{
			time = timer;
			this.owner = owner;
			this.enemy = enemy;
		}

		public override AIAction ActionType
		{
			get
			{
				return AIAction.Search;
			}
		}

		public override string ToString()
		{
			return "{Action::Search}";
		}

		public override void Process ()
		{
			base.Process ();
			// Search is not called until the timer has elapsed, because && short-circuits. After
			// that it is called on every Process until it returns true.
			if ((Time.time - startTime >= time) && owner.Search (enemy))
			{
				End ();
			}
		}
	}
}
