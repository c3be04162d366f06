namespace CyreLor
{
    /// <summary>
    /// The asset bundles; the name, lowercased, is the bundle folder.
    /// </summary>
    public enum AssetBundleType
    {
        Scenes,
        PickUps,
        SkinsUnits,
        WeaponsTextures,
        Bonuses
    }
}
