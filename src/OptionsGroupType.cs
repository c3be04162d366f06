namespace CyreLor
{
    /// <summary>
    /// The tabs of the settings window; Empty stands for all groups.
    /// </summary>
    public enum OptionsGroupType
    {
        Empty,
        About,
        Game,
        Sound,
        Video
    }
}
