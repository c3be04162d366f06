namespace CyreLor
{
    /// <summary>
    /// A camera the camera switcher can turn on and off.
    /// </summary>
    public interface ICamera
    {
        string Name { get; }
        bool IsMain { get; }

        void Activate(bool on);
    }
}
