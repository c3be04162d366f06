namespace CyreLor
{
    /// <summary>
    /// Operation that the shop performs on an entity once the player confirms it.
    /// </summary>
    public enum ItemOperationType
    {
        Buy,
        Sell,
        Set,
        Unlock
    }
}
