namespace CyreLor
{
    /// <summary>
    /// Kind of a model prefab.
    /// </summary>
    public enum ModelType
    {
        None,
        Unit,
        Weapon,
        Item
    }
}
