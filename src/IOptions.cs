namespace CyreLor
{
    /// <summary>
    /// The game options: loads, applies and saves them.
    /// </summary>
    public interface IOptions : IStatic
    {
        float GetValue(OptionType optionItemType);
    }
}
