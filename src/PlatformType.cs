namespace CyreLor
{
    /// <summary>
    /// The platform group the game runs on; Undefined until it is worked out.
    /// </summary>
    public enum PlatformType
    {
        Undefined,
        Mobile,
        Standalone,
        WebGL
    }
}
