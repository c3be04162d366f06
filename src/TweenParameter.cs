namespace CyreLor
{
    /// <summary>
    /// The Transform value that a tween changes.
    /// </summary>
    public enum TweenParameter
    {
        Scale,
        Position,
        EulerAngles
    }
}
