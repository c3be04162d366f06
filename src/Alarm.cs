/*
 * Marker action that reports the Alarm type. It adds no processing beyond the base begin-once
 * step, and its constructor sets no owner.
 */
using CyreLor.ATTRIBUTES;
using CyreLor.BOTS;
using UnityEngine;

namespace CyreLor
{
	public class Alarm : AIActionBase
	{
		public Alarm ()
		{
		}

		public override AIAction ActionType
		{
			get
			{
				return AIAction.Alarm;
			}
		}

		public override string ToString()
		{
			return "{Action::Alarm}";
		}
	}
}
