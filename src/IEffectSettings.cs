namespace CyreLor
{
    /// <summary>
    /// Plays an object's effects on EffectRequest.
    /// </summary>
    public interface IEffectSettings : ISubscriber
    {
    }
}
