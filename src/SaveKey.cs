namespace CyreLor
{
    /// <summary>
    /// Keys of the values kept on the device (Saves, SaveParameter); the name is the storage key.
    /// </summary>
    public enum SaveKey
    {
        Credits,
        Experience,
        IsFirstLoading,
        ItemOption,
        ItemShop,
        Login,
        OptionValue,
        Password,
        RememberPassword,
        Skin,
        Slot,
        Slots,
        Status,
        Unit,
        Version,
        Weapon
    }
}
