namespace CyreLor
{
    /// <summary>
    /// Animation requests and responses between controllers and the animator system.
    /// </summary>
    public enum AnimationType
    {
        Aiming,
        Climb,
        Crouch,
        Death,
        Grenade,
        Hit,
        Jump,
        Reload,
        Respawn,
        Shoot,
        State
    }
}
