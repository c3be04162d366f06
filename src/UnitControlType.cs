namespace CyreLor
{
    /// <summary>
    /// Who controls a spawned unit.
    /// </summary>
    public enum UnitControlType
    {
        Local,
        Remote,
        AI
    }
}
