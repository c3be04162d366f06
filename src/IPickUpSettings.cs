namespace CyreLor
{
    /// <summary>
    /// Stored bonus settings of a pick-up.
    /// </summary>
    public interface IPickUpSettings
    {
        ImpactType Type { get; }
        BuffInteractorType InteractorType { get; }
        Settings Settings { get; }
    }
}
