namespace CyreLor
{
    /// <summary>
    /// Applies IK to the hands that hold a model.
    /// </summary>
    public interface IIKController : ISubscriber
    {
    }
}
