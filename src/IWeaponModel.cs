using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// A weapon model: animator, hand offsets and movable parts.
    /// </summary>
    public interface IWeaponModel : IModel
    {
        Animator Animator { get; }
        RuntimeAnimatorController Controller { get; }
        Vector3 ParentPosition { get; }
        Vector3 ParentEulerAngles { get; }
        IModulesController ModulesController { get; }
    }
}
