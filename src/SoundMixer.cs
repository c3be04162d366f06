namespace CyreLor
{
    /// <summary>
    /// The mixer groups that sounds play through.
    /// </summary>
    public enum SoundMixer
    {
        UI,
        Effect,
        Music
    }
}
