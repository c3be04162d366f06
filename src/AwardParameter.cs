/*
 * Serializable record of the experience and credits awarded for one statistic parameter. The
 * values can be edited in the Unity inspector or through read-write properties.
 */
using System;
using CyreLor.ATTRIBUTES;
using UnityEngine;

namespace CyreLor
{
	[Serializable]
	public class AwardParameter
	{
		/// <summary>
		/// Serialized, but neither the constructor nor any property here sets or exposes it.
		/// </summary>
		[SerializeField]
		string name = string.Empty;

		[SerializeField]
		int experience;

		[SerializeField]
		int credits;

		/// <summary>
		/// Defaults to None; the constructor always overwrites it.
		/// </summary>
		[SerializeField]
		StatisticParameter parameterType = StatisticParameter.None;

		public AwardParameter(int experience, int credits, StatisticParameter parameterType)
		{
			this.experience = experience;
			this.credits = credits;
			this.parameterType = parameterType;
		}

		public StatisticParameter ParameterType
		{
			get { return parameterType; }
			set { parameterType = value; }
		}

		public int Experience
		{
			get { return experience; }
			set { experience = value; }
		}

		public int Credits
		{
			get { return credits; }
			set { credits = value; }
		}
	}
}
