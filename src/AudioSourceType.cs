namespace CyreLor
{
    /// <summary>
    /// The role of an AudioSourceContainer.
    /// </summary>
    public enum AudioSourceType
    {
        None
    }
}
