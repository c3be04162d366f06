namespace CyreLor
{
    /// <summary>
    /// How a fired shell moves.
    /// </summary>
    public enum ShellType
    {
        Missile,
        Grenade,
        PhysicsGrenade
    }
}
