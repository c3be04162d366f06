namespace CyreLor
{
    /// <summary>
    /// Saves screenshots on its key or gesture.
    /// </summary>
    public interface IScreenshotMaker : IStatic
    {
    }
}
