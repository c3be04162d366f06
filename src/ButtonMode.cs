namespace CyreLor
{
    /// <summary>
    /// Phase of a button: the frame it goes down, each frame it is held, the frame it comes up.
    /// </summary>
    public enum ButtonMode
    {
        Down,
        Press,
        Up,
        Pressed,
        Hold
    }
}
