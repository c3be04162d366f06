namespace CyreLor
{
    /// <summary>
    /// What a board slot's unit is doing: on the board, still a closed box, or out on the track.
    /// </summary>
    public enum UnitState
    {
        Normal,
        Hidden,
        Busy
    }
}
