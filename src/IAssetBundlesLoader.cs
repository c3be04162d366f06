namespace CyreLor
{
    /// <summary>
    /// Scenes and assets from the downloaded asset bundles.
    /// </summary>
    public interface IAssetBundlesLoader : IStatic
    {
        void LoadScene(AssetBundleType type, string scene);

        void LoadSceneFullPath(AssetBundleType type, string scene);

        string[] GetAllScenesPath(AssetBundleType type);

        T[] GetAll<T>(AssetBundleType type) where T : UnityEngine.Object;

        T Get<T>(AssetBundleType type, string path) where T : UnityEngine.Object;
    }
}
