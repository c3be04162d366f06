namespace CyreLor
{
    /// <summary>
    /// A player taking part in a match; the game manager ranks players by it.
    /// </summary>
    public interface IPlayer
    {
    }
}
