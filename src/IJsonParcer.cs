namespace CyreLor
{
    /// <summary>
    /// Settings objects kept as JSON files per asset bundle type.
    /// </summary>
    public interface IJsonParcer : IStatic
    {
        void SaveData<T>(T obj, AssetBundleType type, string path);

        T GetData<T>(AssetBundleType type, string path);
    }
}
