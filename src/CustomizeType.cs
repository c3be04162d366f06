namespace CyreLor
{
    /// <summary>
    /// Customization and equipment slots of a character.
    /// </summary>
    public enum CustomizeType
    {
        None,
        Head,
        Body,
        Extra,
        Legs,
        Bags,
        Boots,
        Glasses,
        Gloves,
        Helmet,
        Jacket,
        Neck,
        Pants,
        Vest,
        Wheels
    }
}
