namespace CyreLor
{
    /// <summary>
    /// The state a bot is in; each has its own behaviour and action list.
    /// </summary>
    public enum AIStatus
    {
        Calmness,
        Aggression
    }
}
