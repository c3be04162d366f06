namespace CyreLor
{
    /// <summary>
    /// Match rules; each has its own rules processor.
    /// </summary>
    public enum Rules
    {
        TeamDeathmatch,
        Deathmatch,
        BattleRoyale
    }
}
