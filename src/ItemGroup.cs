namespace CyreLor
{
    /// <summary>
    /// Group of a shop item.
    /// </summary>
    public enum ItemGroup
    {
        Weapons
    }
}
