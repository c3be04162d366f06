using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// One IK goal of a model.
    /// </summary>
    public interface IIKElement
    {
        IKType Type { get; }
        bool Active { get; set; }
        AvatarIKGoal Goal { get; }

        void Enable(Animator animator, bool value);
    }
}
