namespace CyreLor
{
    /// <summary>
    /// How a tween runs its cycles.
    /// </summary>
    public enum TweenMode
    {
        OneWay,
        PingPong,
        Cycle
    }
}
