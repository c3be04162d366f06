namespace CyreLor
{
    /// <summary>
    /// First-person hands animations; the names are the Animator trigger names.
    /// </summary>
    public enum HandsAnimationType
    {
        None,
        Idle,
        Reload
    }
}
