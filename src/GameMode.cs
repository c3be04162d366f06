namespace CyreLor
{
    /// <summary>
    /// Mode chosen for a battle; each has its own GameModeParameters asset.
    /// </summary>
    public enum GameMode
    {
        TeamDeathmatch,
        Deathmatch,
        BattleRoyale
    }
}
