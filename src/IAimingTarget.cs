using System;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// A target the auto-aimer can lock on; OnDestroyEvent tells the aimer it is gone.
    /// </summary>
    public interface IAimingTarget
    {
        Action OnDestroyEvent { get; set; }
        Transform Transform { get; }

        void Send();
    }
}
