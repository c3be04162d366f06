namespace CyreLor
{
    /// <summary>
    /// Hit points of a character.
    /// </summary>
    public interface IHitPointsSystem : ISender, ISubscriber
    {
    }
}
