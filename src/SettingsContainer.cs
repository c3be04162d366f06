/*
 * Holds a Settings object and gives by-name access to its Clamper values. Start calls
 * InitPeriodicImpacts with this container.
 */
using UnityEngine;

namespace CyreLor
{
	public class SettingsContainer : MonoBehaviour, ISettingsContainer
	{
		[SerializeField] private Settings settings = new Settings();

		private void Awake() {}

		private void Start() 
		{
			settings.InitPeriodicImpacts(this);
		}

		public Settings GetSettings() 
		{
			return settings;
		}

		public Clamper GetSetting (SettingName name)
		{
			return settings[name];
		}

		public void SetSetting (SettingName name, Clamper value)
		{
			settings[name] = value;
		}

		public void SetSettings (Settings settings) 
		{
			// A null argument is ignored. Replacing the settings after Start does not call
			// InitPeriodicImpacts again.
			if (settings != null) this.settings = settings.Clone();
		}
	}
}
