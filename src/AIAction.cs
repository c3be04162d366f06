namespace CyreLor
{
    /// <summary>
    /// The kind of a bot action; ActionsFactory builds one per value.
    /// </summary>
    public enum AIAction
    {
        None,
        Follow,
        Patrol,
        Movement,
        Rest,
        Search,
        Attack,
        Alarm
    }
}
