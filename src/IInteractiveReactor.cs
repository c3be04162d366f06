namespace CyreLor
{
    /// <summary>
    /// Does the job of an interactive object when it is used.
    /// </summary>
    public interface IInteractiveReactor : ISubscriber
    {
        int ID { get; set; }
        string Name { get; }

        void Use(int playerId);
    }
}
