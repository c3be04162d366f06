namespace CyreLor
{
    /// <summary>
    /// Respawns its unit.
    /// </summary>
    public interface IRespawner : ISender, ISubscriber
    {
    }
}
