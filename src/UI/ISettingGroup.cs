namespace CyreLor.UI
{
    /// <summary>
    /// A tab of the settings window.
    /// </summary>
    public interface ISettingGroup
    {
        OptionsGroupType Type { get; }

        void Show(bool flag);
    }
}
