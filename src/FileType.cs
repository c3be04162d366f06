namespace CyreLor
{
    /// <summary>
    /// Files of the Files service besides the per-collection ones; the name is the file name.
    /// </summary>
    public enum FileType
    {
        Profile
    }
}
