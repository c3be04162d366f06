namespace CyreLor
{
    /// <summary>
    /// An entity whose model is loaded from Resources.
    /// </summary>
    public interface IPrefabEntity
    {
        string Subfolder { get; }
        string PrefabBase { get; }
    }
}
