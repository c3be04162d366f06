using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// Keeps the targets the auto-aimer may lock on.
    /// </summary>
    public interface IAimer : IStatic
    {
        List<IAimingTarget> Targets { get; }

        void AddTarget(IAimingTarget aimingTarget);
        void RemoveTarget(IAimingTarget target);
    }
}
