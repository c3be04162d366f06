namespace CyreLor
{
    /// <summary>
    /// Outcome of a battle for the local player. Victory is the default, so a Result message that
    /// names no outcome counts as a win.
    /// </summary>
    public enum BattleResult
    {
        Victory,
        Defeat
    }
}
