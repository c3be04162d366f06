namespace CyreLor
{
    /// <summary>
    /// The currencies of a Cost.
    /// </summary>
    public enum ValutaName
    {
        Credits,
        Point
    }
}
