/*
 * Registers this object as a target with the IAimer held under StaticType.AutoAimerContainer when
 * it starts, and on destruction removes it again, if that container still exists, before invoking
 * OnDestroyEvent.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    public class AimingTarget : MonoBehaviour, IAimingTarget
    {
        public Action OnDestroyEvent
        {
            get;
            set;
        }
        public Transform Transform
        {
            get;
            private set;
        }


        // Use this for initialization
        void Start()
        {
            // Transform is set before registration, so the aimer receives a target whose Transform
            // is already filled; before Start it is null.
            Transform = transform;
            ExtensionsBase.Instance<IAimer>(StaticType.AutoAimerContainer).AddTarget(this);
        }

        private void OnDestroy()
        {
            if (ExtensionsBase.Exists(StaticType.AutoAimerContainer)) ExtensionsBase.Instance<IAimer>(StaticType.AutoAimerContainer).RemoveTarget(this);
            Send();
        }

        public void Send()
        {
            if(OnDestroyEvent != null)
            {
                OnDestroyEvent.Invoke();
            }
        }
    }
}
