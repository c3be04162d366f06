namespace CyreLor.PlayOnline
{
    /// <summary>
    /// Kind of game played online.
    /// </summary>
    public enum GameType
    {
        Cards
    }
}
