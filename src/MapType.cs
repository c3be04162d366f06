namespace CyreLor
{
    /// <summary>
    /// Kind of map: the hangar (base) or a battle map. Scene references save it as a number, so the
    /// order is part of the data.
    /// </summary>
    public enum MapType
    {
        Hangar,
        Battle
    }
}
