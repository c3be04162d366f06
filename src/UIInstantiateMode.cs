namespace CyreLor
{
    /// <summary>
    /// When UIMain swaps its UI prefab set: on level load or on page change.
    /// </summary>
    public enum UIInstantiateMode
    {
        SceneLoading,
        PageChanging
    }
}
