namespace CyreLor
{
    /// <summary>
    /// Loads assets from Resources, keeping each one by its path.
    /// </summary>
    public interface IResourcesLoader : IStatic
    {
        T Load<T>(string resourcePath) where T : UnityEngine.Object;
    }
}
