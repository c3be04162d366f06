namespace CyreLor
{
    /// <summary>
    /// The controller UnitInitializer sets up.
    /// </summary>
    public enum ControllerType
    {
        Human,
        Tank
    }
}
