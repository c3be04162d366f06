namespace CyreLor
{
    /// <summary>
    /// Why a slot's unit changes. The case generator's free and timed-open drops are the generated
    /// and golden boxes.
    /// </summary>
    public enum UnitAction
    {
        Bought,
        FastBought,
        Merged,
        Moved,
        Removed,
        Generated,
        GeneratedGold,
        Free = Generated,
        OpenTimed = GeneratedGold
    }
}
