namespace CyreLor
{
    /// <summary>
    /// One choice in a customization slot.
    /// </summary>
    public interface ICustomizationItem
    {
        string Name { get; }

        void Activate(bool value);
    }
}
