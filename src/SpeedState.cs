namespace CyreLor
{
    /// <summary>
    /// Movement pace; the int value is the speed sent to the animator, so the order is
    /// slowest first.
    /// </summary>
    public enum SpeedState
    {
        Idle,
        Walk,
        Run,
        Sprint
    }
}
