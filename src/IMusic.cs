namespace CyreLor
{
    /// <summary>
    /// The background music player.
    /// </summary>
    public interface IMusic : IStatic
    {
    }
}
