namespace CyreLor
{
    /// <summary>
    /// How a bonus changes settings; None takes the type from the pick-up storage.
    /// </summary>
    public enum ImpactType
    {
        None,
        Permanent,
        Timer,
        Periodic
    }
}
