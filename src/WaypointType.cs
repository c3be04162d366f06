namespace CyreLor
{
    /// <summary>
    /// Role of a waypoint; plain points (None) earn nothing.
    /// </summary>
    public enum WaypointType
    {
        None,
        Start,
        Finish
    }
}
