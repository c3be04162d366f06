using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// A model instance mounted on a model point.
    /// </summary>
    public interface IModel
    {
        Transform Transform { get; }
        IIKElement[] IKElements { get; }

        List<IIKElement> GetIKByType(IKType type);
        void SetParent(Transform parent, ModelPointType type);
        void DestroySelf();
    }
}
