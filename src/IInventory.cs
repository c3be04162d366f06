namespace CyreLor
{
    /// <summary>
    /// A unit's inventory.
    /// </summary>
    public interface IInventory
    {
        void Init();
        bool TrySetItem(IInventoryItem item, bool force);
        int GetConsumable(int id, int need);
    }
}
