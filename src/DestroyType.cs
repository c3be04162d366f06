namespace CyreLor
{
    /// <summary>
    /// What reported a Destroy message.
    /// </summary>
    public enum DestroyType
    {
        HPSystem,
        CrashableObject,
        Animator
    }
}
