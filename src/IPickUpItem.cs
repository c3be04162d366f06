namespace CyreLor
{
    /// <summary>
    /// An item a unit picks up.
    /// </summary>
    public interface IPickUpItem : ISender, ISubscriber
    {
        bool Interact(IUnitController unit);
    }
}
