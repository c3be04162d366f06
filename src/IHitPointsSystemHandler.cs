namespace CyreLor
{
    /// <summary>
    /// Gives a hit points system its owner's id, team and ownership.
    /// </summary>
    public interface IHitPointsSystemHandler : ISubscriber
    {
    }
}
