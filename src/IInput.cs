namespace CyreLor
{
    /// <summary>
    /// The input service.
    /// </summary>
    public interface IInput
    {
    }
}
