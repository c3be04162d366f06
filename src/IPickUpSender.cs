namespace CyreLor
{
    /// <summary>
    /// A child of a pick-up that reports to it; the pick-up subscribes itself on Start.
    /// </summary>
    public interface IPickUpSender : ISender
    {
    }
}
