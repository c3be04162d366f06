namespace CyreLor
{
    /// <summary>
    /// Switches the view between the registered cameras.
    /// </summary>
    public interface ICameraSwitcher : IStatic
    {
        void AddCamera(ICamera camera);
        void RemoveCamera(ICamera camera);
    }
}
