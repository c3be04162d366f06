namespace CyreLor
{
    /// <summary>
    /// Keeps the units of the scene.
    /// </summary>
    public interface IUnitsContainer
    {
    }
}
