/*
 * Keeps a shared list of aiming targets under the AutoAimerContainer static type. Targets are
 * added and removed by reference, and the list is created on first access.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class AimingTargetsContainer : StaticBehaviour, IAimer
    {
        #region PRIVATE 

        private List<IAimingTarget> targets;

        #endregion


        #region INTERFACE REALIZATIONS

        /// <summary>
        /// Created lazily, so callers never get null. AddTarget accepts duplicates, and
        /// RemoveTarget drops only the first match.
        /// </summary>
        public List<IAimingTarget> Targets
        {
            get
            {
                if (targets == null)
                {
                    targets = new List<IAimingTarget>();
                }
                return targets;
            }
        }
        public override StaticType StaticType => StaticType.AutoAimerContainer;

        #endregion


        #region INTERFACE METHOD REALIZATIONS

        public void AddTarget(IAimingTarget aimingTarget)
        {
            Targets.Add(aimingTarget);
        }
        public void RemoveTarget(IAimingTarget target)
        {
            Targets.Remove(target);
        }

        #endregion
    }
}
