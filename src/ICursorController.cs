namespace CyreLor
{
    /// <summary>
    /// Shows and frees the cursor, or hides and locks it.
    /// </summary>
    public interface ICursorController : IStatic
    {
        void EnableCursor(bool enable);
    }
}
