/*
 * Attaches equipment models to a character by slot. Each ItemPoint child marks where one
 * CustomizeType goes, and a new item replaces any earlier one of the same type. SetModel maps the
 * first parameter, a weapon slot, to a customize type and lets the base class load the prefab;
 * InstantiateModel parents the clone under the matching point and records it. The item's mesh and
 * texture are then copied onto the point's own skin, with bones remapped by name to the
 * character's hierarchy under root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class ItemModelSwitcher : ModelSwitcher
    {
        private Dictionary<CustomizeType, ItemPoint> points;
        private Dictionary<CustomizeType, ModelItem> itemsByType;
        private Dictionary<string, Transform> bonesByName;

        private void Init()
        {
            // Runs once; a non-null points map marks it done. Two points with the same Type make
            // Dictionary.Add throw.
            if (points != null) return;

            points = new Dictionary<CustomizeType, ItemPoint>();
            itemsByType = new Dictionary<CustomizeType, ModelItem>();
            ItemPoint[] itemPoints = GetComponentsInChildren<ItemPoint>();

            for (int i = 0; i < itemPoints.Length; i++)
            {
                points.Add(itemPoints[i].Type, itemPoints[i]);
            }
        }

        protected override Model SetModel(object[] parameters)
        {
            CustomizeType key = parameters.Get<CustomizeType>(0);

            // The slot's ToType result is the key for every lookup below; None means no item point
            // applies and nothing is created.
            key = parameters.Get<WeaponSlot>(0).ToType();

            if (key == CustomizeType.None) return null;

            ModelItem currentItem = null;
            // The current item of this type is destroyed and forgotten before loading, so at most
            // one item per type is tracked.
            if (itemsByType != null && itemsByType.TryGetValue(key, out currentItem))
            {
                currentItem.DestroySelf();
                itemsByType.Remove(key);
            }

            Model model = base.SetModel(parameters);

            if (model == null) return null;
            // InstantiateModel stored the clone under its own CustomizeType; if that differs from
            // the slot's key, nothing is found here.
            if (!itemsByType.TryGetValue(key, out currentItem)) return null;

            ItemPoint itemPoint = null;
            if (points == null || !points.TryGetValue(key, out itemPoint)) return null;

            itemPoint.Skin.sharedMesh = currentItem.Skin.sharedMesh;
            itemPoint.Skin.material.mainTexture = currentItem.Skin.sharedMaterial.mainTexture;

            Transform[] bones = new Transform[currentItem.Skin.bones.Length];
            if (bonesByName == null) bonesByName = new Dictionary<string, Transform>();
            for (int i = 0; i < currentItem.Skin.bones.Length; i++)
            {
                if (currentItem.Skin.bones[i] == null) continue;

                Transform bone = null;
                string name = currentItem.Skin.bones[i].name;

                // Bone searches are cached by name across calls, so a second item using the same
                // bone name skips the recursive search; a missing bone is cached as null too.
                if (!bonesByName.TryGetValue(name, out bone))
                {
                    bone = root.FindRecursively(name);
                    bonesByName[name] = bone;
                }

                bones[i] = bone;
            }

            itemPoint.Skin.bones = bones;

            return currentItem;
        }

        protected override Model InstantiateModel(Model model)
        {
            Init();

            ModelItem clone = (ModelItem)Instantiate(model);

            ItemPoint point = null;
            Transform parent = transform;

            if (!points.TryGetValue(clone.CustomizeType, out point))
            {
                Debug.LogError(name + " ItemPoint '" + clone.CustomizeType + "' was not found!", this);
                return null;
            }

            parent = point.transform;

            itemsByType[clone.CustomizeType] = clone;

            if (clone.Skin != null)
            {
                clone.Skin.rootBone = point.RootBone;
            }

            clone.transform.SetParent(parent, false);

            return clone;
        }
    }
}
