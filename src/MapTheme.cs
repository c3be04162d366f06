namespace CyreLor
{
    /// <summary>
    /// Theme of a map; None fits every map.
    /// </summary>
    public enum MapTheme
    {
        None,
        Military
    }
}
