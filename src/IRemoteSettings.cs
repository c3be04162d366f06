namespace CyreLor
{
    /// <summary>
    /// Copies remote config values into the profile.
    /// </summary>
    public interface IRemoteSettings : IStatic
    {
    }
}
