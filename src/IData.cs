namespace CyreLor
{
    /// <summary>
    /// An item of player data.
    /// </summary>
    public interface IData
    {
    }
}
