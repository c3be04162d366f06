namespace CyreLor
{
    /// <summary>
    /// Works out the player's rank from experience and pays level-ups.
    /// </summary>
    public interface IRankSystem : IStatic
    {
        IRank Current { get; }

        IRank GetRank(int index);

        IRank GetRank(double current);
    }
}
