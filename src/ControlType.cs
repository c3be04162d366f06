namespace CyreLor
{
    /// <summary>
    /// How movement input is read: relative to the unit or to the world.
    /// </summary>
    public enum ControlType
    {
        Absolute,
        Relative
    }
}
