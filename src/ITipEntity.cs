namespace CyreLor
{
    /// <summary>
    /// A loading-screen tip and how long it stays.
    /// </summary>
    public interface ITipEntity
    {
        string Name { get; }
        string Title { get; }

        /// <summary>
        /// Seconds the tip is shown.
        /// </summary>
        float TimeToReading { get; }
    }
}
