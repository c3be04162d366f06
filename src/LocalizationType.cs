namespace CyreLor
{
    /// <summary>
    /// The kind of a localized entry.
    /// </summary>
    public enum LocalizationType
    {
    }
}
