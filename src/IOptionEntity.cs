namespace CyreLor
{
    /// <summary>
    /// One stored option: its type, group and value range.
    /// </summary>
    public interface IOptionEntity
    {
        OptionType Type { get; }

        OptionsGroupType GroupType { get; }

        Clamper Value { get; }

        bool IsChanged { get; set; }

        object GetValue();

        void FillValues();

        void Load();

        void Save();
    }
}
