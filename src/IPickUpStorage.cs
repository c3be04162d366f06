namespace CyreLor
{
    /// <summary>
    /// Bonus settings of pick-ups by name.
    /// </summary>
    public interface IPickUpStorage : IStatic
    {
        IPickUpSettings GetSettings(string name);
    }
}
