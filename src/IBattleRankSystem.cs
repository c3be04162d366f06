namespace CyreLor
{
    /// <summary>
    /// The in-battle rank by frags.
    /// </summary>
    public interface IBattleRankSystem : IStatic
    {
        /// <summary>
        /// Frags needed for the current level.
        /// </summary>
        int GetData();
    }
}
