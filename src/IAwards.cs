namespace CyreLor
{
    /// <summary>
    /// The battle awards service: turns a won battle's statistics into credits and experience.
    /// </summary>
    public interface IAwards : IStatic
    {
    }
}
