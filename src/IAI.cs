using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// A bot brain driven by its controller's Unity callbacks.
    /// </summary>
    public interface IAI
    {
        bool Main { get; set; }
        bool Enabled { get; set; }
        int Team { get; }
        List<Vector3> Path { get; set; }

        void Awake();
        void Start();
        void Update();
        void OnDestroy();
        void OnDrawGizmosSelected();
    }
}
