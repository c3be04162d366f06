namespace CyreLor
{
    /// <summary>
    /// Log colours; the lowercased name is the rich-text colour.
    /// </summary>
    public enum RichColor
    {
        Orange,
        Yellow,
        Lime,
        Lightblue,
        Darkblue
    }
}
