/*
 * Base for queued bot actions. The first Process call runs Begin, which records the start time
 * that timed subclasses compare against Time.time. End reports to the owning AI first and then
 * sets Ended.
 */
using CyreLor.ATTRIBUTES;
using UnityEngine;

namespace CyreLor
{
	public abstract class AIActionBase
	{
		public int priority;

		bool begun;

		protected CyreLor.BOTS.AI owner;

		protected float startTime;

		protected AIActionBase ()
		{
		}

		public bool Ended
		{
			get;
			set;
		}

		public virtual AIAction ActionType
		{
			get
			{
				return AIAction.None;
			}
		}

		protected virtual void Begin ()
		{
			begun = true;
			startTime = Time.time;
		}

		public virtual void Process ()
		{
			if (! begun)
			{
				Begin ();
			}
		}

		protected virtual void End ()
		{
			owner.EndAction (this);
			Ended = true;
		}
	}
}
