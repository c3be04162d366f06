namespace CyreLor
{
    /// <summary>
    /// A row of the settings window showing one option.
    /// </summary>
    public interface IItemOption : IUIItem
    {
        OptionType OptionItemType { get; }

        OptionsGroupType GroupType { get; }

        float GetOptionValue();

        void SetOptionValue(float value);
    }
}
