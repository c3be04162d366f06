namespace CyreLor
{
    /// <summary>
    /// Kind of a loading-screen tip.
    /// </summary>
    public enum TipType
    {
        None
    }
}
