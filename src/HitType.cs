namespace CyreLor
{
    /// <summary>
    /// Kind of hit, used to pick the impact effect; None plays nothing.
    /// </summary>
    public enum HitType
    {
        None,
        Bullet
    }
}
