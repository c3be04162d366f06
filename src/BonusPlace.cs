namespace CyreLor
{
    /// <summary>
    /// Where a bonus or purchase is offered. Stored as a number, so the order is part of the data.
    /// </summary>
    public enum BonusPlace
    {
        Shop,
        Boosts,
        Sale
    }
}
