namespace CyreLor
{
    /// <summary>
    /// Phases of a match, in the order they run. Sent over the net as int, so the order is part of
    /// the protocol: a fresh match starts at WaitingForMatch (0) and Result is 3.
    /// </summary>
    public enum GamePhase
    {
        WaitingForMatch,
        WaitingForStart,
        Game,
        Result
    }
}
