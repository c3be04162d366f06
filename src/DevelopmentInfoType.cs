namespace CyreLor
{
    /// <summary>
    /// The entries of the developer overlay.
    /// </summary>
    public enum DevelopmentInfoType
    {
        FPS,
        Version,
        Ping,
        CPUInfo,
        GPUInfo
    }
}
