namespace CyreLor
{
    /// <summary>
    /// Jump phase of the first-person controller.
    /// </summary>
    public enum JumpState
    {
        Land,
        Start,
        Air
    }
}
