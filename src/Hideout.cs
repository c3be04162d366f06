/*
 * Serializable resource that describes a hideout by size and map theme. The theme defaults to
 * Military.
 */
using System;
using CyreLor.ATTRIBUTES;

namespace CyreLor
{
	[Serializable]
	public class Hideout : Resource
	{
		public HideoutSize size;

		public MapTheme theme = MapTheme.Military;
	}
}
