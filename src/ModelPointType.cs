namespace CyreLor
{
    /// <summary>
    /// Where a model is mounted; FirstPerson mounts go on the LocalPlayer layer.
    /// </summary>
    public enum ModelPointType
    {
        FirstPerson,
        Shop
    }
}
