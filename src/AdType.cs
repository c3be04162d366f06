namespace CyreLor
{
    /// <summary>
    /// The kind of ad a placement shows.
    /// </summary>
    public enum AdType
    {
        Rewarded,
        Interstial
    }
}
