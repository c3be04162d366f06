namespace CyreLor
{
    /// <summary>
    /// Something unlocked by research, with its state and unlock cost.
    /// </summary>
    public interface IResearchEntity
    {
        ItemShopState State { get; }
        Cost Cost { get; }
    }
}
