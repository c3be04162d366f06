namespace CyreLor
{
    /// <summary>
    /// The occasion an effect or sound setting is played for.
    /// </summary>
    public enum EffectTarget
    {
        Shot,
        Reloading,
        Step,
        PickUp,
        Destroy
    }
}
