namespace CyreLor
{
    /// <summary>
    /// Build facts: the app version, the platform name and the platform group.
    /// </summary>
    public interface IDevelopmentInfo : IStatic
    {
        string Version { get; }

        string Platform { get; }

        PlatformType PlatformType { get; }
    }
}
