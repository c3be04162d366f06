namespace CyreLor
{
    /// <summary>
    /// Input axes, named as in the Input Manager. The int values are the keys of the axis
    /// dictionary: 0 strafe, 1 forward, 2 and 3 look.
    /// </summary>
    public enum Axis
    {
        Horizontal,
        Vertical,
        Mouse_X,
        Mouse_Y
    }
}
