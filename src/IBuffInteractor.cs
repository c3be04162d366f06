namespace CyreLor
{
    /// <summary>
    /// Receives bonus impacts for a unit or a weapon.
    /// </summary>
    public interface IBuffInteractor : ISender, ISubscriber
    {
        BuffInteractorType Type { get; }

        void Interact(IImpact impact);
    }
}
