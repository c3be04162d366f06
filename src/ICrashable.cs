namespace CyreLor
{
    /// <summary>
    /// A destructible scene object known to the crashable container by id.
    /// </summary>
    public interface ICrashable
    {
        int Id { get; }
        string Name { get; }

        void Death();
    }
}
