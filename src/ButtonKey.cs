namespace CyreLor
{
    /// <summary>
    /// Input buttons, named as in the Input Manager. Fire1 is first, so a weapon with no key
    /// set shoots on Fire1.
    /// </summary>
    public enum ButtonKey
    {
        Fire1,
        Fire2,
        Fire,
        RightHandFire,
        Reload,
        Grenade,
        Jump,
        Sit,
        Walk,
        Sprint,
        Use,
        Tab,
        Inventory,
        SwitchCamera,
        Cursor,
        Cancel,
        LightItems,
        LeftArrow,
        RightArrow,
        F8,
        F9,
        F10,
        F11
    }
}
