namespace CyreLor
{
    /// <summary>
    /// How a patrol walks its way: Cycle starts again at the first point, Round turns back.
    /// </summary>
    public enum PatrolMode
    {
        Cycle,
        Round
    }
}
