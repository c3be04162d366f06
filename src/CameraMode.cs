namespace CyreLor
{
    /// <summary>
    /// Views of the top-down camera.
    /// </summary>
    public enum CameraMode
    {
        Perspective,
        Ortographic45,
        Ortographic90
    }
}
