namespace CyreLor
{
    /// <summary>
    /// The battle statistics service: collects a match's values and reports them with the result.
    /// </summary>
    public interface IStatistics : IStatic
    {
    }
}
