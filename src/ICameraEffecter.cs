namespace CyreLor
{
    /// <summary>
    /// Zoom state of a camera.
    /// </summary>
    public interface ICameraEffecter
    {
        bool InZoom { get; }
        Clamper ZoomFOV { get; }
    }
}
