namespace CyreLor
{
    /// <summary>
    /// The movable parts of a weapon model by slot.
    /// </summary>
    public interface IModulesController
    {
        IModule GetModule(ModuleSlot slot);
    }
}
