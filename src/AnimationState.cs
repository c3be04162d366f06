namespace CyreLor
{
    /// <summary>
    /// Weapon stance sent as the int "State" animation request; Tab toggles it, starting from Hold.
    /// </summary>
    public enum AnimationState
    {
        Hold,
        Prepare
    }
}
