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
        // Same values as Down and Press: InputController sends those, some readers use these names.
        Pressed = Down,
        Hold = Press
    }
}
