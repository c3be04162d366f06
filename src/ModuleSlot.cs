namespace CyreLor
{
    /// <summary>
    /// Movable parts of a weapon model.
    /// </summary>
    public enum ModuleSlot
    {
        Cage,
        Bolt
    }
}
