namespace CyreLor
{
    /// <summary>
    /// Rich-text settings that FormatString applies.
    /// </summary>
    public enum TextParameter
    {
        Color,
        Size,
        Style
    }
}
