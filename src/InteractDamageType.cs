namespace CyreLor
{
    /// <summary>
    /// What makes a damageable object hurt a player.
    /// </summary>
    public enum InteractDamageType
    {
        StaticCollision,
        DynamicCollision,
        Explosion
    }
}
