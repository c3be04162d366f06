/*
 * Base component for spawned models. It holds per-attach-point placement offsets, IK elements and
 * an animator controller for other code to read. SetParent looks up the offsets for the given
 * ModelPointType, re-parents the model with them, and applies the LocalPlayer layer for
 * first-person points or RemotePlayer for any other point. Subclasses override Type and may
 * override Init, IKElements and DestroySelf.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class Model : MonoBehaviour, IModel
    {
        [SerializeField]
        protected int id = -1;

        [SerializeField]
        private ModelPointSettings[] settings;

        [SerializeField]
        private IKElement[] ikElements;

        [SerializeField]
        private Vector3 parentPosition = new Vector3(-0.13f, 0.0f, 0.0f);

        [SerializeField]
        private Vector3 parentEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

        [SerializeField]
        private RuntimeAnimatorController controller;

        private Dictionary<ModelPointType, ModelPointSettings> modelPointSettingsDictionary;

        public Vector3 ParentEulerAngles { get { return parentEulerAngles; } }

        public Vector3 ParentPosition { get { return parentPosition; } }

        public RuntimeAnimatorController Controller { get { return controller; } }

        private Dictionary<ModelPointType, ModelPointSettings> ModelPointSettingsDictionary
        {
            get
            {
                if (modelPointSettingsDictionary == null)
                {
                    modelPointSettingsDictionary = new Dictionary<ModelPointType, ModelPointSettings>();

                    // Built on first use from settings; a later entry with the same Type
                    // overwrites an earlier one.
                    for (int i = 0; i < settings.Length; i++)
                    {
                        modelPointSettingsDictionary[settings[i].Type] = settings[i];
                    }
                }

                return modelPointSettingsDictionary;
            }
        }

        public virtual IIKElement[] IKElements { get { return ikElements; } }

        public virtual void Init()
        {
        }

        public virtual ModelType Type { get { return ModelType.None; } }

        public virtual int ID
        {
            get { return id; }
            set { id = value; }
        }
        public Transform Transform { get { return transform; } }

        public List<IIKElement> GetIKByType(IKType type)
        {
            // Returns a new list on each call, empty when nothing matches, in IKElements order.
            List<IIKElement> result = new List<IIKElement>();

            for (int i = 0; i < IKElements.Length; i++)
            {
                if (IKElements[i].Type == type) result.Add(IKElements[i]);
            }

            return result;
        }

        public virtual void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public virtual void SetParent(Transform parent, ModelPointType type)
        {
            ModelPointSettings value = null;

            // A point with no settings entry attaches the model at zero offset and zero rotation.
            Vector3 position = Vector3.zero;
            Vector3 rotation = Vector3.zero;

            if (ModelPointSettingsDictionary.TryGetValue(type, out value))
            {
                position = value.LocalPosition;
                rotation = value.LocalEuler;
            }

            transform.SetParent(parent, position, rotation);

            // Both layer names must exist in the project's layer settings; NameToLayer returns -1
            // for an unknown name.
            gameObject.SetLayer(LayerMask.NameToLayer(type == ModelPointType.FirstPerson ? "LocalPlayer" : "RemotePlayer"));
        }

        public virtual void DestroySelf()
        {
            // DestroyImmediate removes the object at once, so a caller such as the item switcher
            // can replace a model within the same frame.
            DestroyImmediate(gameObject);
        }

        private void OnDisable()
        {

        }

        private void OnDestroy()
        {

        }

        private void OnDrawGizmos()
        {
        }
    }
}
