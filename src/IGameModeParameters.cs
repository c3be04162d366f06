namespace CyreLor
{
    /// <summary>
    /// One game mode's settings: its player count and respawn count.
    /// </summary>
    public interface IGameModeParameters
    {
        GameMode Mode { get; }
        int Players { get; }
        int Respawns { get; }
    }
}
