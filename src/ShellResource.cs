/*
 * Serializable Resource subtype with no members of its own.
 */
using System;
using CyreLor.ATTRIBUTES;

namespace CyreLor
{
	[Serializable]
	public class ShellResource : Resource
	{
	}
}
