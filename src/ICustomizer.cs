namespace CyreLor
{
    /// <summary>
    /// Changes a character's look on customization messages.
    /// </summary>
    public interface ICustomizer : ISubscriber
    {
    }
}
