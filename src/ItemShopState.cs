namespace CyreLor
{
    /// <summary>
    /// Purchase state of a shop item, saved as int. The order matters: states above Priced
    /// (Available, Selected) are owned.
    /// </summary>
    public enum ItemShopState
    {
        Empty,
        Locked,
        Priced,
        Available,
        Selected
    }
}
