namespace CyreLor
{
    /// <summary>
    /// A customization slot with its choices.
    /// </summary>
    public interface ICustomizationSlot
    {
        ICustomizationItem CurrentItem { get; }

        void Next(int direction);
        void Randomize();
        void Load();
    }
}
