namespace CyreLor
{
    /// <summary>
    /// A turret aiming system.
    /// </summary>
    public interface IAimingSystem : ISender, ISubscriber
    {
    }
}
