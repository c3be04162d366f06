namespace CyreLor
{
    /// <summary>
    /// Slot of the player's loadout: weapons and the customization items. Saved as int per slot;
    /// the profile's debug colours cover values 0 to 15.
    /// </summary>
    public enum WeaponSlot
    {
        None,
        Primary,
        Secondary,
        Turret,
        Grenade,
        Bags,
        Boots,
        Glasses,
        Gloves,
        Helmet,
        Jacket,
        Neck,
        Pants,
        Vest,
        Empty
    }
}
