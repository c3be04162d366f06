namespace CyreLor
{
    /// <summary>
    /// The patrol ways of the level.
    /// </summary>
    public interface IWays : IStatic
    {
        Way GetRandom();
        Way GetByIndex(int index);
    }
}
