namespace CyreLor
{
    /// <summary>
    /// Keeps the interactive objects and reactors and picks the one nearest the player.
    /// </summary>
    public interface IInteractiveContainer : IStatic
    {
        void AddInteractive(IInteractiveBehaviour interactive);
        void RemoveInteractive(IInteractiveBehaviour interactive);
        void AddReactor(IInteractiveReactor reactor);
        void RemoveReactor(IInteractiveReactor reactor);
        void UsedReactor(int id, int playerId);
    }
}
