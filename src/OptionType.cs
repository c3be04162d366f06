namespace CyreLor
{
    /// <summary>
    /// The options of the settings window, one OptionEntity each.
    /// </summary>
    public enum OptionType
    {
        None,
        About,
        BattleSound,
        Brightness,
        CommonSound,
        Contrast,
        FullScreen,
        Gamma,
        Language,
        MouseSensitivity,
        MusicSound,
        Quality,
        Resolution,
        SpeechSound,
        Subtitles
    }
}
