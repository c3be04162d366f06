/*
 * Serializable record of one pick-up's settings, keyed by name: the impact type (Permanent unless
 * set), the buff interactor type and the settings values. It is read-only at runtime, and
 * PickUpStorage saves and loads it through the JSON parser.
 */
using UnityEngine;


namespace CyreLor
{
	[System.Serializable]
	public class PickUpSettings : IPickUpSettings
	{
		[SerializeField]
		private BuffInteractorType interactor;
		[SerializeField]
		private Settings settings;
		[SerializeField]
		private string name = string.Empty;
		[SerializeField]
		private ImpactType type = ImpactType.Permanent;

		public string Name
		{
			get
			{
				return name;
			}
		}

		public ImpactType Type
		{
			get
			{
				return type;
			}
		}

		public BuffInteractorType InteractorType
		{
			get
			{
				return interactor;
			}
		}

		public Settings Settings
		{
			get
			{
				return settings;
			}
		}
	}
}
