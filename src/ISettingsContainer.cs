namespace CyreLor
{
    /// <summary>
    /// Holds the settings of an object.
    /// </summary>
    public interface ISettingsContainer
    {
        Settings GetSettings();
        Clamper GetSetting(SettingName name);
        void SetSettings(Settings settings);
    }
}
