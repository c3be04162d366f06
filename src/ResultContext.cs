namespace CyreLor
{
    /// <summary>
    /// Why the result window is asked for: the end of the match, the player's death, or the Tab key.
    /// </summary>
    public enum ResultContext
    {
        CalculatedResult,
        PlayerDead,
        TabPressed
    }
}
