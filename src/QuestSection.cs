namespace CyreLor
{
    /// <summary>
    /// The tab a quest is listed in. Config data stores it as a number ("section"); a quest
    /// without one is an achievement (0).
    /// </summary>
    public enum QuestSection
    {
        Achievements = 0,
        Daily = 1
    }
}
