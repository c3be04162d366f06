namespace CyreLor
{
    /// <summary>
    /// Something kept by its int ID.
    /// </summary>
    public interface IEntity
    {
        int ID { get; }
    }
}
