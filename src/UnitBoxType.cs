namespace CyreLor
{
    /// <summary>
    /// The case a new unit arrives in. A generated drop comes in the usual case and a bought unit
    /// in the shop case.
    /// </summary>
    public enum UnitBoxType
    {
        Usual,
        Shop,
        Gold,
        Generated = Usual,
        Bought = Shop
    }
}
