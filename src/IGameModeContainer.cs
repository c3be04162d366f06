namespace CyreLor
{
    /// <summary>
    /// The registry of game-mode parameters.
    /// </summary>
    public interface IGameModeContainer : IStatic
    {
    }
}
