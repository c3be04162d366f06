namespace CyreLor
{
    /// <summary>
    /// Size class of a hideout prop.
    /// </summary>
    public enum HideoutSize
    {
        Small,
        Medium,
        Big
    }
}
