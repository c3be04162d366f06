/*
 * A mountable part tied to a slot. PutIntoPoint reparents its transform onto an attach point,
 * first removing any Rigidbody so physics stops moving it, then snaps it to the point's origin.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class Module : IModule
    {
        [SerializeField] private ModuleSlot slot;

        [SerializeField] private Transform point;

        [SerializeField] private Transform currentTransform;

        [SerializeField] private string name = string.Empty; 

        [Space]
        [SerializeField] public Transform handPointPattern;


        [SerializeField] private bool movePointToModule = true;


 


        public Transform HandPointPattern => handPointPattern;


        public bool MovePointToModule => movePointToModule;

        public ModuleSlot Slot => slot;

        public Transform CurrentTransform => currentTransform;

        public void PutIntoPoint(Transform point)
        {
            // Falls back to the module's own serialized point when none is passed.
            if (point == null)
            {
                point = this.point;
            }
            Rigidbody rigidbody = CurrentTransform.gameObject.GetComponent<Rigidbody>();
            
            if (rigidbody != null)
            {
                MonoBehaviour.Destroy(rigidbody);
            }
            
            // With worldPositionStays set to false, the old local offsets carry over, so they are
            // reset to zero to sit the part exactly on the point.
            CurrentTransform.SetParent(point, false);
            CurrentTransform.localEulerAngles = Vector3.zero;
            CurrentTransform.localPosition = Vector3.zero;
        }
    }
}
