namespace CyreLor
{
    /// <summary>
    /// The body part a hit landed on; sent over the network as its int value.
    /// </summary>
    public enum ColliderType
    {
        None,
        Head,
        Body
    }
}
