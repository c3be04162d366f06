namespace CyreLor
{
    /// <summary>
    /// A change of settings brought by a bonus.
    /// </summary>
    public interface IImpact
    {
        void Begin(params object[] parameters);
    }
}
