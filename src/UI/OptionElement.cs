namespace CyreLor.UI
{
    /// <summary>
    /// The option row prefabs under UI/Items/OptionElement/.
    /// </summary>
    public enum OptionElement
    {
    }
}
