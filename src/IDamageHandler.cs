namespace CyreLor
{
    /// <summary>
    /// Something that takes damage and tells its subscribers about each hit.
    /// </summary>
    public interface IDamageHandler : ISender
    {
    }
}
