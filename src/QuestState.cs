namespace CyreLor
{
    /// <summary>
    /// Progress of a quest. Config and profile data store it as a number ("state"); a new quest
    /// is Started (0).
    /// </summary>
    public enum QuestState
    {
        Started = 0,
        Completed = 1,
        Collected = 2
    }
}
