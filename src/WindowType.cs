namespace CyreLor
{
    /// <summary>
    /// Names a window in the WindowOpened/WindowClosed messages; None sends neither.
    /// </summary>
    public enum WindowType
    {
        None
    }
}
