namespace CyreLor
{
    /// <summary>
    /// Events raised through the net events dispatcher.
    /// </summary>
    public enum NetEvent
    {
        PrepareToStartBattle,
        StartBattle,
        GamePhase,
        Timer,
        PlayerInstatiated,
        PlayerDead,
        PlayerExit,
        Damage,
        Respawn
    }
}
