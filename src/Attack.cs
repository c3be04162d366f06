/*
 * Marker action that reports the Attack type. It adds nothing beyond the base begin-once step, and
 * its constructor leaves owner unset.
 */
using CyreLor.ATTRIBUTES;
using CyreLor.BOTS;
using UnityEngine;

namespace CyreLor
{
	public class Attack : AIActionBase
	{
		public Attack ()
		{
		}

		public override AIAction ActionType
		{
			get
			{
				return AIAction.Attack;
			}
		}

		public override string ToString()
		{
			return "{Action::Attack}";
		}
	}
}
