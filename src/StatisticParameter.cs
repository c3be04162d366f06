namespace CyreLor
{
    /// <summary>
    /// A battle statistic, as counted by Statistics and rewarded by Awards.
    /// </summary>
    public enum StatisticParameter
    {
        None,
        Frags,
        Shots,
        Hits,
        Damage,
        Accuracy,
        Distance,
        Time,
        Battles,
        Victories,
        Experience,
        Credits,
        Weapon
    }
}
